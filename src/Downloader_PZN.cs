/*
 * Checks a server for a newer ad asset bundle in two steps and caches it. Awake reads the stored
 * version counters from PlayerPrefs, builds the version and ad URLs for the device language, and
 * keeps the object alive across scene loads. Start waits, then runs Download. Download fetches the
 * version bundle, reads the server version from its text, and fetches the ad bundle only when that
 * version is newer than the stored one. The text field gathers a debug log and is hidden unless
 * Debug is on.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Globalization;
using UnityEngine.UI;

public class Downloader_PZN : MonoBehaviour {

	AssetBundle versionBundle;
	AssetBundle adBundle;
	int version;
	/// <summary>
	/// Counter used as the cache version for the version bundle. It goes up by one on each
	/// successful fetch, so the cached copy is never reused.
	/// </summary>
	int latest;
	int ver_infile;
	string lang;
	string ver_path;
	string ad_path;

	public Text text;

	void Awake()
	{
		PgSingleton<AdDebugManager>.Instance.Debug = false;
		// Debug is set to false just above, so the log text starts hidden.
		text.gameObject.SetActive(PgSingleton<AdDebugManager>.Instance.Debug);

		version = PlayerPrefs.GetInt(AdUtils.key_version_pzn, AdUtils.default_version);
		latest = PlayerPrefs.GetInt(AdUtils.key_latest_pzn, AdUtils.default_version);

		text.text = string.Empty;
		lang = AdUtils.GetLanguage();
		text.text += string.Format("Nation = {0}", lang);

		ver_path = AdUtils.GetOnlinePath_OLD(AdUtils.version_name, lang, AdUtils.product_pzn);
		ad_path = AdUtils.GetOnlinePath_OLD(AdUtils.ad_name, lang, AdUtils.product_pzn);

		DontDestroyOnLoad(gameObject);

		// A parent would be destroyed on scene load and take this child with it, so the parent is
		// kept too.
		if (gameObject.transform.parent != null)
		{
			DontDestroyOnLoad(gameObject.transform.parent.gameObject);
		}
	}

	IEnumerator Start()
	{
		yield return new WaitForSeconds( AdUtils.default_wait + 0.5f );

		yield return StartCoroutine(Download());
	}

	IEnumerator Download()
	{
		text.text += string.Format("Network type : {0}", Application.internetReachability);

		// Only a local-area (Wi-Fi or wired) connection goes on, so nothing is downloaded over
		// mobile data or with no network.
		if( Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork)
			yield break;
		
		Debug.Log( string.Format("Latest = {0} version = {1}, ver_path = {2}", latest, version, ver_path));

		text.text += string.Format(" => Begin to download latest = {0}, ver_path = {1}", latest + 1, ver_path);
		ver_path = IPManager.Unique( ver_path );
		
		// Asking for version latest+1 makes Unity skip any cached copy stored under an older
		// version number.
		using (WWW www = WWW.LoadFromCacheOrDownload( ver_path, latest + 1))  
		{     
			yield return www;
			
			text.text += "During downloading version.unity3d => ";
			
			if (!string.IsNullOrEmpty(www.error)) 
			{
				Debug.Log( www.error );
				text.text += string.Format(" Download version.unity3d due to {0}", www.error);
				yield break;
			}
			
			versionBundle = www.assetBundle; 
			TextAsset ta = versionBundle.mainAsset as TextAsset;
			// The tab-separated text holds the server ad version in field 0 and, when there are
			// more than three fields, a threshold in field 3.
			string[] arr = ta.text.Trim().Split(AdUtils.tab);
			ver_infile = Convert.ToInt32(arr[0]);

			if (arr.Length > 3)
			{
				float latest_ver = Convert.ToSingle(arr[3], CultureInfo.InvariantCulture);
				float cur_ver = AdUtils.GetCurVersion(AdUtils.product_pzn);
				// Apps whose current version is at or above the threshold switch to the new-style
				// ad URL.
				if (cur_ver >= latest_ver)
				{
					ad_path = AdUtils.GetOnlinePath_NEW(AdUtils.ad_name, lang, AdUtils.product_pzn);
				}
			}
			
			// Passing false frees the bundle's data but keeps any objects already loaded from it.
			www.assetBundle.Unload(false);
			PlayerPrefs.SetInt(AdUtils.key_latest_pzn, latest+1);
			PlayerPrefs.Save();
			text.text += " Downloaded version.unity3d";
		}
		
		// If the stored version is the same as or newer than the server's, there is nothing new to
		// download.
		if (version >= ver_infile) 
		{
			text.text += string.Format("Server ver = {0}, cur = {1}, quit", ver_infile, version);
			yield break ;
		}
		
		text.text += string.Format("Server ver = {0}, cur = {1}, download it.", ver_infile, version);
		version = ver_infile;
		ad_path = IPManager.Unique( ad_path );

		using (WWW www = WWW.LoadFromCacheOrDownload( ad_path, version ))
		{
			yield return www;
			if (!string.IsNullOrEmpty(www.error)) {
				text.text += string.Format(" Failed to download ad.unity3d due to {0}", www.error);
				Debug.Log( www.error );
				yield break ;
			}
			
			adBundle = www.assetBundle;
			if( adBundle != null )
			{
				// The new version is stored only once a bundle has really loaded, so a failed
				// download is tried again next time.
				PlayerPrefs.SetInt(AdUtils.key_version_pzn, version);
				PlayerPrefs.Save();
				
				Debug.Log(string.Format("Downloaded completed. version = {0} @ path = {1}", version, ad_path));
				text.text += string.Format(" Downloaded completed, version = {0}, path = {1}", version, ad_path);
				www.assetBundle.Unload(false);
			}
		}
	}
}
