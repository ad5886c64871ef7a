/*
 * Converts between enum values and their names, in Langue-specific and generic forms, and checks a
 * name against Langue values 0 through 10.
 */
using UnityEngine;
using System;

public static class EnumTool
{
	public static string EnumtoString(Langue _lang)
	{
		return Enum.GetName (typeof(Langue), _lang);
	}

	public static string EnumtoString<T>(T _t)
	{
		return Enum.GetName (typeof(T), _t);
	}


	public static Langue StringtoEnum(string _name)
	{
		// Enum.Parse is case-sensitive and throws ArgumentException for a name that is not a
		// member.
		return (Langue)Enum.Parse (typeof(Langue), _name);
		
	}

	public static T StringtoEnum<T>(string _name)
	{
		return (T)Enum.Parse (typeof(T), _name);
		
	}

	public static bool  CheckLangnameValid(string _name)
	{

		for (int i=0; i<11; i++) {
			string name = EnumtoString((Langue)i);
			if (name.Equals(_name))
			{ return true; }
		}

		return false;
	}
}
