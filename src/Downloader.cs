/*
 * Fetches a newer advert bundle in the background so a later launch can show it. Awake reads the
 * stored version and latest counters, picks the language from the licence setting, builds remote
 * paths, and keeps this object and its parent across scene loads. Start waits 3.5 seconds, then
 * Download reads the version file and increments the latest counter. It downloads the advert
 * bundle only when the file's number is higher than the stored one, and saves that number when a
 * bundle is obtained.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Demo用，下载properity.u3d->version.unity3d和ad.u3d
/// </summary>
public class Downloader : MonoBehaviour
{
    AssetBundle versionBundle, adBundle;
    [SerializeField]
    private int version;
    [SerializeField]
    private int latest;
    [SerializeField]
    private int ver_infile;

    [SerializeField]
    private string lang;
    [SerializeField]
    private string ver_path;
    [SerializeField]
    private string ad_path;

    public Text text;

    void Awake()
    {
        this.version = PlayerPrefs.GetInt(AdUtils.key_version, AdUtils.default_version);
        this.latest = PlayerPrefs.GetInt(AdUtils.key_latest, AdUtils.default_version);
        this.text.text = string.Empty;

        this.lang = AdUtils.GetLanguage_ByLic();
        this.text.text += string.Format("Nation = {0}", lang);

        this.ver_path = AdUtils.GetOnlinePath(AdUtils.version_name, lang);
        this.ad_path = AdUtils.GetOnlinePath(AdUtils.ad_name, lang);
        DontDestroyOnLoad(gameObject);
        // Requires this object to have a parent transform.
        DontDestroyOnLoad(gameObject.transform.parent.gameObject);
    }

    IEnumerator Start()
    {
        yield return new WaitForSeconds(AdUtils.default_wait + 0.5f);
        yield return StartCoroutine(this.Download());
    }

    IEnumerator Download()
    {
        text.text += string.Format("Network type : {0}", Application.internetReachability);
        // Only a local area network lets the download go ahead; carrier data or no network ends it
        // here.
        if (Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            yield break;
        }
        Debug.Log(string.Format("Latest = {0} version = {1}, ver_path = {2}", latest, version, ver_path));
        text.text += string.Format("Begin to download latest = {0}, ver_path = {1}", latest + 1, ver_path);
        // Plain WWW rather than the bundle cache, so the version file is fetched from the server.
        using (WWW www = new WWW(ver_path))
        {
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                text.text += string.Format(" Download version.unity3d due to {0}", www.error);
                yield break;
            }
            this.versionBundle = www.assetBundle;
            TextAsset ta = this.versionBundle.mainAsset as TextAsset;
            string[] arr = ta.text.Trim().Split(AdUtils.tab);
            // Field 0 is the advert version as an integer, and the file must hold at least one
            // field.
            this.ver_infile = Convert.ToInt32(arr[0]);
            if (arr.Length > 3)
            {
                float latest_ver = Convert.ToSingle(arr[3], CultureInfo.InvariantCulture);
                float cur_ver = Convert.ToSingle(AdUtils.current_version, CultureInfo.InvariantCulture);
                // Example: current_version 2.1 against a file value of 2.0 switches to the ad_new
                // path; against 2.5 the original path is kept.
                if (cur_ver >= latest_ver)
                {
                    this.ad_path = AdUtils.GetOnlinePath2(AdUtils.ad_name, lang);
                }
            }
            www.assetBundle.Unload(false);
            // Counts successful version-file downloads.
            PlayerPrefs.SetInt(AdUtils.key_latest, latest + 1);
            PlayerPrefs.Save();
            text.text += " Downloaded version.unity3d";
        }
        // Example: stored 4 and file 5 proceeds and saves 5; on the next run 5 >= 5 stops here.
        if (this.version >= this.ver_infile)
        {
            text.text += string.Format("Server version = {0}, cur = {1}, quit", ver_infile, version);
            yield break;
        }

        text.text += string.Format("Server version = {0}, cur = {1}, download it.", ver_infile, version);
        this.version = this.ver_infile;
        // The file's number becomes the cache version, so a bundle already cached under that
        // number is not downloaded again.
        using (WWW www = WWW.LoadFromCacheOrDownload(ad_path, this.version))
        {
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                text.text += string.Format(" Failed to download ad.unity3d due to {0}", www.error);
                Debug.Log(www.error);
                yield break;
            }
            this.adBundle = www.assetBundle;
            if (this.adBundle != null)
            {
                // The new number is saved only once a bundle was obtained, so a failed download
                // leaves the stored version unchanged and a later run tries again.
                PlayerPrefs.SetInt(AdUtils.key_version, version);
                PlayerPrefs.Save();
                Debug.Log(string.Format("Downloaded completed. version = {0} @ path = {1}", version, ad_path));
                text.text += string.Format(" Downloaded completed, version = {0}, path = {1}", version, ad_path);
                www.assetBundle.Unload(false);
            }
        }
    }
}
