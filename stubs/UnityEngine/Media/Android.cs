// Stand-in for Unity's Android bridge (AndroidJavaClass/AndroidJavaObject): a device that grants permissions, shares files by logging them and tells its language.
using System;

namespace UnityEngine
{
    public partial class AndroidJavaObject : IDisposable
    {
        readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        public void Dispose()
        {
        }

        public void Call(string methodName, params object[] args)
        {
            Answer<object>(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Answer<T>(methodName, args);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Answer<object>(methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Answer<T>(methodName, args);
        }

        public T Get<T>(string fieldName)
        {
            return Field<T>(fieldName);
        }

        public T GetStatic<T>(string fieldName)
        {
            return Field<T>(fieldName);
        }

        T Field<T>(string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
            {
                return (T)(object)new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
            }
            Debug.Log("android: " + className + "." + fieldName);
            return default(T);
        }

        T Answer<T>(string methodName, object[] args)
        {
            if (className == "java.util.Locale")
            {
                if (methodName == "getDefault")
                {
                    return (T)(object)new AndroidJavaObject("java.util.Locale");
                }
                if (methodName == "getLanguage")
                {
                    // The language comes from Application.systemLanguage through the table below,
                    // not from the device locale; unlisted languages give "en".
                    return (T)(object)LanguageCode(Application.systemLanguage);
                }
            }
            // Any bool call whose name starts with "check" answers true, as if every permission
            // were granted.
            if (methodName.StartsWith("check", StringComparison.Ordinal) && typeof(T) == typeof(bool))
            {
                Debug.Log("android: " + methodName + " -> granted");
                return (T)(object)true;
            }
            if (methodName == "ShareFile")
            {
                Debug.Log("android: share file " + (args.Length > 0 ? args[0] : ""));
                return default(T);
            }
            Debug.Log("android: " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
            return default(T);
        }

        static string LanguageCode(SystemLanguage lang)
        {
            switch (lang.ToString())
            {
                case "Chinese":
                case "ChineseSimplified":
                case "ChineseTraditional":
                    return "zh";
                case "Korean": return "ko";
                case "Spanish": return "es";
                case "Japanese": return "ja";
                case "Italian": return "it";
                case "German": return "de";
                case "French": return "fr";
                case "Russian": return "ru";
                case "Portuguese": return "pt";
                case "Arabic": return "ar";
                case "Dutch": return "nl";
                case "Thai": return "th";
                case "Vietnamese": return "vi";
                case "Turkish": return "tr";
                case "Polish": return "pl";
                default: return "en";
            }
        }
    }

    public partial class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
            : base(className)
        {
        }
    }
}
