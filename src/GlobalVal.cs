/*
 * Holds app-wide static state: configuration parsed from the "ui" text asset in Resources, and
 * language choices stored in PlayerPrefs. ReadXml must run before the dictionaries and lists are
 * read, since they start empty; it sends each top-level XML element, by tag, to a helper that
 * fills one collection. Downloaded languages are PlayerPrefs int keys named after the language,
 * the current language is the "CurLang" string, and the selected audio languages are one
 * "AudioLang" string joined with '+'. The Langue and string overloads write the same keys when the
 * string is the enum name.
 */
using UnityEngine;
using System.Collections.Generic;
using Mono.Xml;
using System.Text;
using System.Security;
using System;
using System.Globalization;

public class GlobalVal
{
		public static string obbPath =string.Empty;
		public static bool btry = true;
		public static Mode mode = Mode.fromhome;
		public static Langue audiolang = Langue.none;
		public static bool OpenAsdie = true;

		//下载记录
		public static bool[] langueDownloaded = new bool[10];
		public static bool[] newlangueSelected = new bool[10];

	public static bool breadxml = false;

		/// <summary>
		/// Maps each audio entry name to a map from langid to path.
		/// </summary>
		public static Dictionary<string,Dictionary<string,string>> dicaudio_path = new Dictionary<string, Dictionary<string, string>> ();

		/// <summary>
		/// Maps each uitext id to a map from langid to display text.
		/// </summary>
		public static Dictionary<string,Dictionary<string,string>> dicuitext = new Dictionary<string, Dictionary<string, string>> ();

		public static Dictionary<string,string> dicroar_path = new Dictionary<string, string> ();

		public static List<string> tryanimal= new List<string>();

		public static List<string> alllanguage = new List<string>();

		public static Dictionary<string,float> dicroation = new Dictionary<string, float> ();

		/// <summary>
		/// 读取本地XML所有配置信息
		/// </summary>
		public static void ReadXml()
		{
		// The flag makes repeat calls do nothing, so alllanguage and tryanimal, which are only
		// appended to, are filled once.
		if (breadxml) {return;}
			
			SecurityParser _sp = new SecurityParser();
			string path = "ui";
			// Resources.Load returns null when the asset is missing, and ToString on that null
			// throws.
			string sText = Resources.Load(path).ToString();

			byte[] bytes = Encoding.UTF8.GetBytes(sText);
			sText = Encoding.UTF8.GetString(bytes,0,bytes.Length);
			Debug.Log("ccc");
			Debug.Log(sText);
			_sp.LoadXml(sText);
			SecurityElement _n = _sp.ToXml();
			// Each child of the root is checked against every tag, and unknown tags are ignored.
			// If a tag appears twice, the helpers that clear first keep only the last element, and
			// the list helpers append both.
			foreach(SecurityElement _child in _n.Children)
			{
				//语言包路径配置
				if(_child.Tag.Equals ("audio"))
				{
					GetAudioPathInfo(_child);
				}
				//界面中所有配置用语
				if(_child.Tag.Equals ("uitext"))
				{
					GetUITextInfo(_child);
				}
				if(_child.Tag.Equals ("language"))
				{
					GetAllLanguages(_child);
				}
				if(_child.Tag.Equals ("tryanimal"))
				{
					GetAllTryAnimals(_child);
				}
				if(_child.Tag.Equals ("roar"))
				{
				GetRoarPathInfo(_child);
				}
				if(_child.Tag.Equals ("fixrotation"))
				{
					GetFixRotation(_child);
				}
			}
		// Set only after parsing finishes, so a throw leaves it false and a later call parses
		// again.
		breadxml = true;
		}
  /// <summary>
  /// 查看动物时候是试玩
  /// </summary>
  /// <param name="_name"></param>
  /// <returns></returns>
		public static bool CheckifTry(string _name)
		{
			// Exact, case-sensitive match against names from the tryanimal element; false before
			// ReadXml has run.
			if (tryanimal.Contains(_name)) {
					return true;
			}

			return false;
		}


	#region " 辅助函数 "

	/// <summary>
	/// 获取语言配置
	/// </summary>
	/// <param name="_se"></param>
	static void GetAllLanguages(SecurityElement _se)
	{
		foreach(SecurityElement _child in _se.Children)
		{
			string audiolangid = _child.Attribute("langid");
			// A child without langid adds null.
			alllanguage.Add(audiolangid);
		}
	}


		static void GetAllTryAnimals(SecurityElement _se)
	{
		foreach(SecurityElement _child in _se.Children)
		{
			string _name = _child.Attribute ("name");
			tryanimal.Add(_name);
		}
	}

		static void GetFixRotation(SecurityElement _se)
		{
			dicroation.Clear();
			foreach(SecurityElement _child in _se.Children)
			{
				string _name = _child.Attribute ("name");
				string _rotation = _child.Attribute("rotation");
			
				// Read alike on every device culture. A missing attribute gives 0, and text that is
				// not a number throws FormatException.
				float fRotation = Convert.ToSingle(_rotation, CultureInfo.InvariantCulture);


				// Dictionary.Add throws ArgumentException on a repeated key, so names must be
				// unique here and in the other dictionary helpers.
				dicroation.Add (_name, fRotation);
			}

		}
		/// <summary>
		/// 获取语言包音频路径
		/// </summary>
		/// <param name="_se"></param>
		static void GetAudioPathInfo(SecurityElement _se)
		{
		dicaudio_path.Clear();
			foreach(SecurityElement _child in _se.Children)
			{
				string _name = _child.Attribute ("name");

				Dictionary<string,string> _dic = new Dictionary<string,string>();
				foreach(SecurityElement _grandchild in _child.Children)
				{
					string _id = _grandchild.Attribute ("langid");
					string _path = _grandchild.Attribute ("path");	
					// langid values must be unique within one audio entry.
					_dic.Add (_id, _path);
				}

				dicaudio_path.Add (_name, _dic);
			}
		}

	static void GetRoarPathInfo(SecurityElement _se)
	{
	dicroar_path.Clear();
		foreach(SecurityElement _child in _se.Children)
		{
			string _name = _child.Attribute ("name");
			
			string _path = _child.Attribute("roar_path");

			
			dicroar_path.Add (_name, _path);
		}

	}

		/// <summary>
		/// 获取UI text
		/// </summary>
		/// <param name="_se"></param>
		static void GetUITextInfo(SecurityElement _se)
		{
		dicuitext.Clear();
			foreach(SecurityElement _child in _se.Children)
			{
				string _id = _child.Attribute ("id");
				Dictionary<string,string> _dic = new Dictionary<string,string>();
				foreach(SecurityElement _grandchild in _child.Children)
				{
					string _langid = _grandchild.Attribute ("langid");
					string _content = _grandchild.Attribute ("Content");	
				// The XML stores markup with ?-- and --? in place of angle brackets, so
				// "?--b--?Hi?--/b--?" becomes "<b>Hi</b>". A missing Content attribute gives null,
				// and Replace then throws.
				_content = _content.Replace("?--","<");
				_content = _content.Replace("--?",">");
					_dic.Add (_langid, _content);
				}
				dicuitext.Add (_id, _dic);
			}
		}
	#endregion


	#region "语言包"
	public static void SetLangPrefs(Langue _lang,bool _flag)
	{
		// The PlayerPrefs key is the enum member's name.
		string key = EnumTool.EnumtoString(_lang);

		if (_flag) {
			PlayerPrefs.SetInt(key, 1);
		} else {

			if (PlayerPrefs.HasKey(key))
			{
				PlayerPrefs.DeleteKey(key);
			}

			// Unsetting the current language also drops CurLang, so GetCurLang then falls back to
			// Langue.none.
			Langue curlang = GlobalVal.GetCurLang();
			if (curlang == _lang) {
				PlayerPrefs.DeleteKey("CurLang");
			}
		}
		
	}

	/// <summary>
	/// Unlike the Langue overload, clearing the flag here leaves CurLang alone.
	/// </summary>
	public static void SetLangPrefs(string _langname,bool _flag)
	{
		string key = _langname;
		
		if (_flag) {
			PlayerPrefs.SetInt(key, 1);
		} else {
			
			if (PlayerPrefs.HasKey(key))
			{
				PlayerPrefs.DeleteKey(key);
			}
			
		}
		
	}
	
	public static bool GetLangDownloaded(Langue _lang)
	{
		string key = EnumTool.EnumtoString (_lang);		
		if (!PlayerPrefs.HasKey (key)) {
			return false;
		}
		// Only the stored value 1 counts as downloaded; any other int reads as false.
		int flag = PlayerPrefs.GetInt (key);
		if(flag == 1)
		{
			return true;
		}
		return false;
	}

	public static bool GetLangDownloaded(string _langname)
	{
		string key = _langname;	
		if (!PlayerPrefs.HasKey (key)) {
			return false;
		}
		int flag = PlayerPrefs.GetInt (key);
		if(flag == 1)
		{
			return true;
		}
		return false;
	}	

	public static void ClearLangDownloaded()
	{
		// Resets only the in-memory array; the PlayerPrefs flags read by GetLangDownloaded are
		// untouched.
		for(int i=0;i<langueDownloaded.Length;i++)
		{
			langueDownloaded[i] = false;
		}
	}


	/// <summary>
	/// 当前语言设置
	/// </summary>
	/// <param name="_lang"></param>
	public static void SetCurLang(Langue _lang)
	{
		string ename = EnumTool.EnumtoString (_lang);
		
		PlayerPrefs.SetString ("CurLang", ename);

	}
	
	public static void SetCurLang(string _langname)
	{
		// Any string is stored as given. GetCurLang later parses it and throws ArgumentException
		// if it is not a Langue name.
		PlayerPrefs.SetString ("CurLang", _langname);
			
	}


	/// <summary>
	/// 获取当前语言
	/// </summary>
	/// <returns></returns>
	public static Langue GetCurLang()
	{
		if (!PlayerPrefs.HasKey ("CurLang")) {
			return Langue.none;
		}
		
		string ename = PlayerPrefs.GetString ("CurLang");

		return EnumTool.StringtoEnum (ename);
	}

	public static string GetCurLangName()
	{
		if (!PlayerPrefs.HasKey ("CurLang")) {
			return string.Empty;
		}
		return PlayerPrefs.GetString ("CurLang");
	}


	/// <summary>
	/// 音频语言设置
	/// </summary>
	/// <param name="_langnames"></param>
	public static void SetAudioLang(string[] _langnames)
	{
		if (PlayerPrefs.HasKey("AudioLang")) {
			PlayerPrefs.DeleteKey("AudioLang");
		}

		string sLang = string.Empty;
		// Each name gets a trailing '+', and the last one is cut: {"en","fr"} gives "en+fr+", then
		// "en+fr". An empty array stores "".
		foreach(string str in _langnames)
		{
			sLang = sLang +str+"+";
		}

		int pos = sLang.LastIndexOf("+");

		if (pos >= 0) {
			sLang = sLang.Substring (0,pos);
		}

		PlayerPrefs.SetString ("AudioLang", sLang);
	}


	public static string[] GetAudioLang()
	{

		if (!PlayerPrefs.HasKey("AudioLang")) {
			return null;
		}
		string sLang = PlayerPrefs.GetString("AudioLang");
		// A stored "" splits into one empty string, not an empty array.
		return sLang.Split(new Char[]{'+'});
		
	}

	public static void AddAudioLang(string _langname)
	{
		string[] mlang = GetAudioLang ();
		// A stored "" (every name removed) holds no language either.
		if (mlang == null || (mlang.Length == 1 && mlang[0] == string.Empty)) {
			SetAudioLang(new string[]{_langname});
			return;
		}

		// A name already in the list is not added a second time.
		foreach(string str in mlang)
		{
			if(str.Equals(_langname))
			{ 
				return ;
			}
		}

		string[] newlist = new string[mlang.Length +1];
		
		mlang.CopyTo(newlist,0);

		newlist[newlist.Length -1] = _langname;
			
		SetAudioLang(newlist);
		return;

	}

	public static void RemoveAudioLang(string _langname)
	{
		string[] mlang = GetAudioLang ();
		if (mlang == null) {
			return ;
		}

		
		List<string> newlist = new List<string> ();
		// Every copy of the name is dropped. Removing the last name stores "", which AddAudioLang
		// treats as no languages.
		foreach(string str in mlang)
		{
			if(str.Equals(_langname))
			{ 
				continue;
			}
			
			newlist.Add(str);
		}

		string[] remaining = new string[newlist.Count];
		newlist.CopyTo(remaining);
		SetAudioLang(remaining);
		

	}
#endregion
}
