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

        bool ret = EnumTool.CheckLangnameValid(langname);
        if (ret)
        {
            Langue lang = EnumTool.StringtoEnum(langname);
            return lang;
        }
        else
            return Langue.en;
    }
}
