/*
 * Builds bundle URLs and holds the keys and constants that the advert loaders share. Path builders
 * pick a platform folder and replace any language missing from urls with en. They take the host
 * from G_Url, which asks a remote service whether the client is outside cn, so every call makes a
 * web request; GetPath2 instead looks up the host by language in urls. GetLanguage and
 * GetCurVersion supply the language code and app version that the loaders compare against
 * downloaded version files. GetIP records the client address from the same service.
 */
using System;
using UnityEngine;
using System.Net;
using System.IO;
using LitJson;
using System.Collections.Generic;
using System.Globalization;

public static class AdUtils
{
    /// <summary>
    /// 老PZ
    /// </summary>
    public const string key_version = "PocketZoo_Version";
    public const string key_latest = "PocketZoo_Latest";
    public const string key_language = "PocketZoo_Language";
    /// <summary>
    /// 新MP
    /// </summary>
    public const string key_version_mp = "MagicPainting_Version";
    public const string key_latest_mp = "MagicPainting_Latest";
    public const string key_language_mp = "MagicPainting_Language";
    /// <summary>
    /// 新MB
    /// </summary>
    public const string key_version_mb = "MagicBooks_Version";
    public const string key_latest_mb = "MagicBooks_Latest";
    public const string key_language_mb = "MagicBooks_Language";
    /// <summary>
    /// Read from Application.version when the class is first initialised, so it holds the running
    /// build's version string.
    /// </summary>
    public static string current_version_mp = Application.version;
    public static string current_version_mb = Application.version;
    #region 新PZ!!!
    public const string key_version_pzn = "PocketZoo3_Version";
    public const string key_latest_pzn = "PocketZoo3_Latest";
    public const string key_language_pzn = "PocketZoo3_Language";
    #endregion

    public const string local_android = "t_android";
    public const string android = "android";
    public const string local_ios = "t_ios";
    public const string ios = "ios";
    public const string local_pc = "t_pc";
    public const string pc = "pc";
    public const int max_latest = int.MaxValue;
    public const int default_version = 0;
    public const string zh_url = "updatecdn.adhost.example";
    public const string en_url = "updatecloudfront.adhost.example";
    public const string es_url = "updatecloudfront.adhost.example";
    public const string ko_url = "updatecloudfront.adhost.example";
    /// <summary>
    /// Languages that are keys here pass through the path builders unchanged; any other, such as
    /// it, becomes en. GetPath2 also takes its host from the value.
    /// </summary>
    private static Dictionary<string, string> urls = new Dictionary<string, string> ()
    {
        {language_zh, zh_url},
        {language_en, en_url},
        {language_es, es_url},
        {language_ko, ko_url},
        {"ja", "updatecloudfront.adhost.example"},
        {"de", "updatecloudfront.adhost.example"},
        {"fr", "updatecloudfront.adhost.example"},
        {"ru", "updatecloudfront.adhost.example"},
    };
    public const string default_url = "http://www.adhost.example";
    public const string url_prefix = "http://";
    public const float default_wait = 3.0f;

    #region 语言与图片
    public const string language_zh = "zh";
    public const string language_en = "en";
    public const string language_es = "es";
    public const string language_ko = "ko";
    #endregion
    /// <summary>
    /// Any code without its own case, en included, gets the English caption, so fr yields Learn
    /// more.
    /// </summary>
    public static string GetAdText(string lang)
    {
        string txt = string.Empty;
        switch (lang)
        {
            case language_zh:
                txt = "了解更多";
                break;
            case language_es:
                txt = "Aprender más";
                break;
            case language_ko:
                txt = "자세히 알아보기";
                break;
            case language_en:
            default:
                txt = "Learn more";
                break;
        }
        return txt;
    }

    #region //老PZ2.6
    public const string nation_zh = "cn";
    public const string nation_en = "us";
    #endregion
    public const string bundle_ext = "unity3d";
    public const string version_name = "version";
    public const string ad_name = "ad";
    public const string button_name = "button";

    /// <summary>
    /// OSX players use StreamingAssets under the working directory, and Android and iOS use their
    /// packaged data. Every other platform, editors included, gets the Android jar path.
    /// </summary>
    public static string GetLocalPath(string type, string lang)
    {
        if (Application.platform == RuntimePlatform.OSXPlayer)
        {
            return GetPath(local_pc, type, lang);
        }
        else if (Application.platform == RuntimePlatform.Android)
            return GetPath(local_android, type, lang);
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
            return GetPath(local_ios, type, lang);
        else
            return GetPath(local_android, type, lang);
    }
    #region //新PZ
    /// <summary>
    /// Passes android as the platform, so the remote android file name is used whatever the device.
    /// </summary>
    public static string GetOnlinePath(string type, string lang)
    {
        return GetPath(android, type, lang);
    }
    public static string GetOnlinePath2(string type, string lang)
    {
        return GetPath2(android, type, lang);
    }
    #endregion
    private static string GetPath(string platform, string type, string lang)
    {
        if (!urls.ContainsKey(lang))
        {
            lang = language_en;
        }
        string url = G_Url();
        if (platform == local_pc)
        {
            return string.Format("file:///{0}/Assets/StreamingAssets/ad/{1}_{2}_{3}.{4}", System.Environment.CurrentDirectory.Replace("\\", "/"), pc, type, lang, bundle_ext);
        }
        else if (platform == pc)
        {
            // The pc remote path reuses the ios file name.
            return string.Format("http://{0}/update/ad/{1}_{2}_{3}.{4}", url, ios, type, lang, bundle_ext);
        }
        if (platform == local_android)
        {
            // A jar:file URL addresses a file inside the Android package, which WWW can read.
            return string.Format("jar:file://{0}!/assets/ad/{1}_{2}_{3}.{4}", Application.dataPath, android, type, lang, bundle_ext);
        }
        else if (platform == android)
        {
            return string.Format("http://{0}/update/ad/{1}_{2}_{3}.{4}", url, android, type, lang, bundle_ext);
        }
        else if (platform == local_ios)
        {
            return string.Format("file:///{0}/Raw/ad/{1}_{2}_{3}.{4}", Application.dataPath, ios, type, lang, bundle_ext);
        }
        else if (platform == ios)
        {
            return string.Format("http://{0}/update/ad/{1}_{2}_{3}.{4}", url, ios, type, lang, bundle_ext);
        }
        return string.Empty;
    }
    /// <summary>
    /// Uses the same file naming as GetPath under an ad_new folder, but takes the host from urls by
    /// language rather than from the IP lookup. Any platform other than ios uses the android name.
    /// </summary>
    private static string GetPath2(string platform, string type, string lang)
    {
        if (!urls.ContainsKey(lang))
        {
            lang = language_en;
        }
        if (platform == android)
        {
            return string.Format("http://{0}/update/ad_new/{1}_{2}_{3}.{4}", urls[lang], android, type, lang, bundle_ext);
        }
        else if (platform == ios)
        {
            return string.Format("http://{0}/update/ad_new/{1}_{2}_{3}.{4}", urls[lang], ios, type, lang, bundle_ext);
        }
        return string.Format("http://{0}/update/ad_new/{1}_{2}_{3}.{4}", urls[lang], android, type, lang, bundle_ext);
    }

    #region //版本
    /// <summary>
    /// 老PZ，现在应该没用了
    /// </summary>
    /// <param name="type"></param>
    /// <param name="lang"></param>
    /// <returns></returns>
    public static string GetOnlinePath_OLD(string type, string lang, string product)
    {
        return GetPath_OLD(android, type, lang, product);
    }
    public static string GetOnlinePath_NEW(string type, string lang, string product)
    {
        return GetPath_NEW(android, type, lang, product);
    }
    public const string product_pz = "pz";
    public const string product_mp = "mp";
    public const string product_mb = "mb";
    public const string product_pzn = "pzn";

    /// <summary>
    /// Maps a product id to its remote folder. An unknown id yields an empty folder and a path such
    /// as update//android_ad_en.unity3d.
    /// </summary>
    private static string ProductNameToBundle_OLD(string product)
    {
        string bundle = string.Empty;
        switch (product)
        {
            case product_pz:
                bundle = ad_name;
                break;
            case product_mp:
                bundle = "ad_oldmp";
                break;
            case product_mb:
                bundle = "ad_oldmb";
                break;
            case product_pzn:
                bundle = "ad_oldpzn";
                break;
            default:
                break;
        }
        return bundle;
    }

    private static string ProductNameToBundle_New(string product)
    {
        string bundle = string.Empty;
        switch (product)
        {
            case product_pz:
                bundle = "ad_new";
                break;
            case product_mp:
                bundle = "ad_newmp";
                break;
            case product_mb:
                bundle = "ad_newmb";
                break;
            case product_pzn:
                bundle = "ad_newpzn";
                break;
            default:
                break;
        }
        return bundle;
    }

    /// <summary>
    /// A cn answer, a failed request or any exception in IsAbroadIP leads to zh_url; any other flag
    /// gives the overseas host.
    /// </summary>
    private static string G_Url()
    {
        if (AdUtils.IsAbroadIP())
            return "updatecloudfront.adhost.example";
        else
            return AdUtils.zh_url;
    }

    private static string GetPath_OLD(string platform, string type, string lang, string product)
    {
        string bundle = ProductNameToBundle_OLD(product);

        if (!urls.ContainsKey(lang))
        {
            lang = language_en;
        }
        string url = G_Url();
        if (platform == local_pc)
        {
            // Ignores type, lang and the product folder and points at a fixed file under the
            // working directory.
            return "file://" + System.Environment.CurrentDirectory.Replace("\\", "/") + "/assetbundles/PC/ad.unity3d";
        }
        else if (platform == pc)
        {
            return string
                .Format("http://{0}/update/{1}/{2}_{3}_{4}.{5}", url, bundle, pc, type, lang, bundle_ext);
        }

        if (platform == local_android)
        {
            return string
                .Format("jar:file://{0}!/assets/ad/{1}_{2}_{3}.{4}", Application.dataPath, android, type, lang, bundle_ext);
        }
        else if (platform == android)
        {
            return string
                .Format("http://{0}/update/{1}/{2}_{3}_{4}.{5}", url, bundle, android, type, lang, bundle_ext);
        }
        else if (platform == local_ios)
        {
            return string
                .Format("file:///{0}/Raw/ad/{1}_{2}_{3}.{4}", Application.dataPath, ios, type, lang, bundle_ext);
        }
        else if (platform == ios)
        {
            return string
                .Format("http://{0}/update/{1}/{2}_{3}_{4}.{5}", url, bundle, ios, type, lang, bundle_ext);
        }
        return string.Empty;
    }

    /// <summary>
    /// Only android and ios get their own file names; any other platform falls back to the pc name.
    /// </summary>
    private static string GetPath_NEW(string platform, string type, string lang, string product)
    {
        string bundle = ProductNameToBundle_New(product);

        if (!urls.ContainsKey(lang))
        {
            lang = language_en;
        }

        string url = G_Url();
        if (platform == android)
        {
            return string
                .Format("http://{0}/update/{1}/{2}_{3}_{4}.{5}", url, bundle, android, type, lang, bundle_ext);
        }
        else if (platform == ios)
        {
            return string
                .Format("http://{0}/update/{1}/{2}_{3}_{4}.{5}", url, bundle, ios, type, lang, bundle_ext);
        }
        return string
                .Format("http://{0}/update/{1}/{2}_{3}_{4}.{5}", url, bundle, pc, type, lang, bundle_ext);
    }
    #endregion

    #region //语言、版本号
    
    /// <summary>
    /// Passes the device language through LangUtil and EnumTool to get a two-letter code.
    /// </summary>
    public static string GetLanguage()
    {
        return EnumTool.EnumtoString(LangUtil.GetLocalLang());
    }
    /// <summary>
    /// 按照授权信息下载
    /// </summary>
    /// <returns></returns>
    public static string GetLanguage_ByLic()
    {
        // The stored licence code is compared case-insensitively: CN or cn gives zh and any other
        // non-empty code gives en. An empty one defers to the device language.
        string code = PlayerPrefs.GetString(key_language, string.Empty);
        if (string.IsNullOrEmpty(code))
        {
            return GetLanguage();
        }
        if (code.ToLower() == AdUtils.nation_zh)
        {
            return AdUtils.language_zh;
        }
        else
        {
            return AdUtils.language_en;
        }
    }

    public const string current_version = "2.1";
    public static string current_version_mb_debug = "1.5";
    /// <summary>
    /// On OSX players and editors the debug version strings replace the build version; elsewhere
    /// the build version read at start-up is used. Products other than mb and pzn get 1.0.
    /// </summary>
    public static float GetCurVersion(string pid)
    {
        float cur_ver = 1.0f;
        if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor)
        {
            if (pid == product_mb)
            {
                cur_ver = ToVersion(current_version_mb_debug);
            }
            else if (pid == product_pzn)
            {
                cur_ver = ToVersion(current_version_pzn_debug);
            }
        }
        else
        {
            if (pid == product_mb)
            {
                cur_ver = ToVersion(current_version_mb);
            }
            else if (pid == product_pzn)
            {
                cur_ver = ToVersion(current_version_pzn);
            }
        }

        return cur_ver;
    }

    /// <summary>
    /// The major.minor part of a version such as "3.0.1", read alike on every device culture.
    /// </summary>
    static float ToVersion(string version)
    {
        string[] parts = version.Split('.');
        // Example: 3.0.1 gives 3.0, and a string with no dot such as 3 is parsed whole; parts
        // after the second are dropped.
        return Convert.ToSingle(parts.Length > 1 ? parts[0] + "." + parts[1] : parts[0], CultureInfo.InvariantCulture);
    }
    #endregion

    #region 新版本的新PZ
    /// <summary>
    /// Set from Application.version at static initialisation; GetCurVersion reads it off OSX.
    /// </summary>
    public static string current_version_pzn = Application.version;
    public static string current_version_pzn_debug = "3.0";
    #endregion

    /// <summary>
    /// Field separator in the downloaded version files.
    /// </summary>
    public const char tab = '\t';
    public const char newline = '\n';

    /// <summary>
    /// 获取唯一标示
    /// </summary>
    /// <returns></returns>
    static public string GetDeviceID()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    #region //wifi
    public static bool HasInternet
    {
        // True for Wi-Fi or carrier data alike; Downloader itself accepts only a local area
        // network.
        get { return Application.internetReachability != NetworkReachability.NotReachable; }
    }

    public static bool CarrierDataNetwork
    {
        get { return Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork; }
    }

    #region 存在问题
    /// <summary>
    /// Sends a synchronous GET that can wait up to 5000 ms. Returns false when the Flag field
    /// equals cn ignoring case and true for any other flag. Returns false when the body parses to
    /// null or anything throws.
    /// </summary>
    public static bool IsAbroadIP()
    {
        string ipHost = "http://login.adhost.example:8889/get_ipinfo.do";
        #region try-catch
        try
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(ipHost);
            request.Timeout = 5000;
            using HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            using Stream stream = response.GetResponseStream();

            //以流的方式读取
            using StreamReader reader = new StreamReader(stream);
            string output = reader.ReadToEnd();
            Debug.Log("adlog: read ip information from server, output = " + output);
            JsonData obj = JsonMapper.ToObject(output);
            if (obj != null)
            {
                string flag = obj["Flag"].ToString();

                if (string.Compare(flag, AdUtils.nation_zh, true) == 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }

            return false;
        }
        catch (System.Exception e)
        {
            Debug.Log(string.Format("访问http://login.adhost.example:8889/get_ipinfo.do出错, 原因 = {0}", e.Message));
            return false;
        }
        #endregion
    }

    public static string ClientIP = string.Empty;
    /// <summary>
    /// Queries the same service as IsAbroadIP and reads SrcIp. Stores the result in ClientIP and
    /// also returns it; after any exception both are the empty string.
    /// </summary>
    public static string GetIP()
    {
        string ipHost = "http://login.adhost.example:8889/get_ipinfo.do";
        string srcIP = string.Empty;
        #region try-catch
        try
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(ipHost);
            request.Timeout = 5000;
            using HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            using Stream stream = response.GetResponseStream();

            //以流的方式读取
            using StreamReader reader = new StreamReader(stream);
            string output = reader.ReadToEnd();
            Debug.Log("adlog: read ip information from server, output = " + output);
            JsonData obj = JsonMapper.ToObject(output);

            if (obj != null)
            {
                srcIP = obj["SrcIp"].ToString();
            }
        }
        catch (System.Exception e)
        {
            Debug.Log(string.Format("adlog: 获取ip失败，原因 = {0}", e.Message));
        }
        AdUtils.ClientIP = srcIP;
        return srcIP;
        #endregion
    }
    #endregion
    #endregion
}
