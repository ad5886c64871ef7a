/*
 * Reads the device language from Android's java.util.Locale and keeps its first two letters.
 * EnumTool maps them to a Langue value, and Langue.en is returned when EnumTool rejects the code.
 */
using UnityEngine;

public static class LangUtil
{
    public static string GetCurrentLanguage()
    {
        AndroidJavaClass localcls = new AndroidJavaClass("java.util.Locale");
        AndroidJavaObject localobj = localcls.CallStatic<AndroidJavaObject>("getDefault");
        string ret = localobj.Call<string>("getLanguage");
        localcls.Dispose();
        localobj.Dispose();
        return ret;
    }

    public static Langue GetLocalLang()
    {
        string langname = GetCurrentLanguage();
        Debug.Log("langname: " + langname);
        langname = langname.Substring(0, 2);

        if (EnumTool.CheckLangnameValid(langname))
        {
            return EnumTool.StringtoEnum(langname);
        }
        else
            return Langue.en;
    }
}
