/*
 * Shows a splash advert, then moves to the Homepage scene. Start hides the debug text and the
 * button, runs Load to completion, then calls Next, Check and ReadIP in that order. Load builds
 * bundle paths for the device language. It reads a tab-separated version bundle to choose the
 * click URL and button caption, then loads sprites from the advert bundle into the two images and
 * reveals the button. Open later passes the url set there to the browser, and nextLoaded lets the
 * automatic call and a button press share Next without loading the scene twice.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 载入广告
/// </summary>
public class AdLoader_PZN : MonoBehaviour
{
    /// <summary>
    /// 图片显示
    /// </summary>
    public Image image;
    public Image button_image;
    /// <summary>
    /// 等待关闭
    /// </summary>
    public Button button;
    public Text button_text;
    /// <summary>
    /// 显示点击信息
    /// </summary>
    public Text text;

    /// <summary>
    /// 是否已经加载next场景
    /// </summary>
    private bool nextLoaded = false;
    /// <summary>
    /// 等待时长
    /// </summary>
    private float time = 0;
    /// <summary>
    /// 用户点击后打开的url
    /// </summary>
    private string url = "http://www.adhost.example";
    private float offset = 0.5f;

    IEnumerator Start()
    {
        //调试
        PgSingleton<AdDebugManager>.Instance.Debug = false;
        // The shared debug flag is forced off on the line before, so the diagnostic text is hidden
        // here.
        this.text.gameObject.SetActive(PgSingleton<AdDebugManager>.Instance.Debug);
        // The button stays hidden until Load has tried the advert bundle.
        this.button.gameObject.SetActive(false);
        yield return StartCoroutine(this.Load());

        #region 自动跳出
        // Runs only after Load returns, and Load ends with a default_wait pause when both paths
        // exist, so the advert stays on screen for at least that long.
        this.Next();
        #endregion

        // LoadScene takes effect on the next frame, so Check and ReadIP still run in this scene.
        Check();

        ReadIP();
    }

    private void ReadIP()
    {
        // GetIP returns an empty string when its request fails, so the second check gives one
        // retry.
        if (string.IsNullOrEmpty(PgSingleton<ProductManager>.Instance.IPAddress))
        {
            PgSingleton<ProductManager>.Instance.IPAddress = IAPUtils.GetIP();
        }
        if (string.IsNullOrEmpty(PgSingleton<ProductManager>.Instance.IPAddress))
            PgSingleton<ProductManager>.Instance.IPAddress = IAPUtils.GetIP();
    }

    private IEnumerator Load()
    {
        string lang = AdUtils.GetLanguage();
        this.button_text.text = AdUtils.GetAdText(lang);
        string ad_path = AdUtils.GetLocalPath(AdUtils.ad_name, lang);
        Debug.Log("ad_path = " + ad_path);
        string ver_path = AdUtils.GetLocalPath(AdUtils.version_name, lang);
        Debug.Log("ver_path = " + ver_path);

        // If either path is empty nothing is downloaded and the button stays hidden; the caption
        // set above remains.
        if (string.IsNullOrEmpty(ver_path) || string.IsNullOrEmpty(ad_path))
        {
            yield break;
        }

        text.text = lang;

        // The stored latest counter serves as the cache version, so LoadFromCacheOrDownload reuses
        // a cached copy until that number changes.
        int latest = PlayerPrefs.GetInt(AdUtils.key_latest_pzn, AdUtils.default_version);
        text.text += "latest = " + latest + " ver_path = " + ver_path;
        using (WWW www = WWW.LoadFromCacheOrDownload(ver_path, latest))
        {
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                text.text += www.error;
                Debug.Log("adlog: error during download ver_path => " + www.error);
            }
            else
            {
                TextAsset ta = www.assetBundle.mainAsset as TextAsset;
                Debug.Log("downloaded ver_path, content = " + ta.text);
                // Field 1 is the default URL and is read unconditionally, so the file must hold at
                // least two fields. With six or more, field 3 is the newest app version, fields 1
                // and 2 are URL and caption for older apps, and fields 4 and 5 are for current
                // ones.
                string[] arr = ta.text.Trim().Split(AdUtils.tab);
                this.url = arr[1];
                if (arr.Length > 5)
                {
                    float ver_now = AdUtils.GetCurVersion(AdUtils.product_pzn);
                    float ver_latest = Convert.ToSingle(arr[3], CultureInfo.InvariantCulture);
                    // Example: an app version of 3.0 against a file value of 3.1 picks fields 1
                    // and 2; 3.1 or higher picks fields 4 and 5.
                    if (ver_now < ver_latest)
                    {
                        this.url = arr[1];
                        button_text.text = arr[2];
                    }
                    else
                    {
                        this.url = arr[4];
                        button_text.text = arr[5];
                    }
                }
                Debug.Log("Url = " + url);
                text.text += "lang = " + lang + " url = " + url + ta.text;
                // Unload(true) also destroys the TextAsset, which is why url and the caption were
                // taken from its text first.
                www.assetBundle.Unload(true);
                ta = null;
            }
        }


        int version = PlayerPrefs.GetInt(AdUtils.key_version_pzn, AdUtils.default_version);
        text.text += "version = " + version + "ad_path = " + ad_path + " url = " + url;
        // Cached under the stored pzn version number, so the same number reuses the cached advert
        // bundle.
        using (WWW www = WWW.LoadFromCacheOrDownload(ad_path, version))
        {
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.Log("err during downloading ad.u3d => " + www.error);
                this.image.sprite = null;
            }
            else
            {
                Debug.Log("begin to parse ad.u3d");
                UnityEngine.Object[] objs = www.assetBundle.LoadAllAssets();
                foreach (UnityEngine.Object obj in objs)
                {
                    if (obj is Sprite)
                    {
                        Sprite sp = obj as Sprite;
                        // The button prefix is tested first: a sprite named button_bg goes to
                        // button_image, ad_main goes to image, and any other name is ignored.
                        if (obj.name.StartsWith(AdUtils.button_name.ToLower()))
                        {
                            this.button_image.sprite = sp;
                        }
                        else if (obj.name.StartsWith(AdUtils.ad_name.ToLower()))
                        {
                            this.image.sprite = sp;
                        }
                    }
                }
                objs = null;
                Debug.Log("end of parsing ad.u3d");
                // Unload(false) frees the bundle but keeps the sprites just assigned alive.
                www.assetBundle.Unload(false);
            }
            // Shown whether or not the advert bundle loaded.
            this.button.gameObject.SetActive(true);
        }
        yield return new WaitForSeconds(AdUtils.default_wait);
    }
    private void Check()
    {
        // Once the stored counter exceeds max_latest, the whole Unity cache is cleared and the
        // counter restarts at 0.
        if (PlayerPrefs.GetInt(AdUtils.key_latest_pzn) > AdUtils.max_latest)
        {
            Caching.CleanCache();
            PlayerPrefs.SetInt(AdUtils.key_latest_pzn, 0);
            PlayerPrefs.Save();
        }
    }

    public void Next()
    {
        Debug.Log("adlog: go to home scene");
        // Both the automatic call in Start and a button wired to Next can reach here; the flag
        // lets only the first call load the scene.
        if (!nextLoaded)
        {
            SceneManager.LoadScene("Homepage");
            nextLoaded = true;
        }
    }

    /// <summary>
    /// 点击按钮调取浏览器打开
    /// </summary>
    public void Open()
    {
        // Opens the default URL unless the version file supplied another.
        Application.OpenURL(this.url);
    }
}
