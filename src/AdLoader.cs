using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Globalization;

public class AdLoader : MonoBehaviour
{

    public Image image;
    public Image button_image;
    public Button  button;
    public Sprite zh_sprite;
    public Sprite en_sprite;
    public Text button_text;
    public Text text;
    private string url="http://www.sample-studio.example";
    private float offset=0.5f;

	private bool nextLoaded;
    private float time;

    /// <summary>
    /// Because Start yields on Load, Next runs only after both downloads and the final wait have
    /// finished.
    /// </summary>
    IEnumerator Start()
    {
        button.gameObject.SetActive(false);
        yield return StartCoroutine(Load());
        Next();
        Check();
    }

   

   
    IEnumerator Load() {
 
    
        string lang = AdUtils.GetLanguage_ByLic();
        button_text.text = AdUtils.GetAdText(lang);
        string ad_path = AdUtils.GetLocalPath(AdUtils.ad_name,lang);
        string ver_path = AdUtils.GetLocalPath(AdUtils.version_name,lang);
        
        // If either path is empty, Load ends at once, without the wait, and the button stays
        // hidden.
        if(string.IsNullOrEmpty(ver_path)||string.IsNullOrEmpty(ad_path)){
            yield break;
        }

        text.text = lang;
        int latest = PlayerPrefs.GetInt(AdUtils.key_latest,AdUtils.default_version);
        using(WWW www = WWW.LoadFromCacheOrDownload(ver_path,latest)) {

            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            { 
                text.text+=www.error;
            } else {
                TextAsset ta = www.assetBundle.mainAsset as TextAsset;
                // With six or more fields, the current version is compared to field 3. For
                // example, current 1.2 against 1.5 picks fields 1 and 2; otherwise fields 4 and 5
                // are used.
                string[] arr = ta.text.Trim().Split(AdUtils.tab);
    
                url = arr[1];
                if(arr.Length>5){
                    // Invariant culture makes "1.5" parse the same in every locale.
                    float ver_now = Convert.ToSingle(AdUtils.current_version, CultureInfo.InvariantCulture);
                    float ver_latest = Convert.ToSingle(arr[3], CultureInfo.InvariantCulture);
                    if(ver_now < ver_latest){
                        url = arr[1];
                        button_text.text = arr[2];
                    } else {
                        url = arr[4];
                        button_text.text = arr[5];
                    }
                }
                Debug.Log("Url = "+url);
                text.text+="lang = "+lang+" url = "+url+ta.text;
                // Unloading with true also destroys the text asset, so its text is read before
                // this point.
                www.assetBundle.Unload(true);
                ta = null;
            }
        }

        int version = PlayerPrefs.GetInt(AdUtils.key_version,AdUtils.default_version);
        using(WWW www = WWW.LoadFromCacheOrDownload(ad_path,version)) {

            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            { 
                image.sprite = Choose(lang);
            } else {
                
                // Sprites are routed by lowercase name prefix; any other asset is ignored.
                UnityEngine.Object[] objs = www.assetBundle.LoadAllAssets();
                foreach(UnityEngine.Object obj in objs) {
                    if(obj is Sprite) {
                        Sprite sp = obj as Sprite;
                        if(obj.name.StartsWith(AdUtils.button_name.ToLower())){
                            button_image.sprite = sp;
                        }else if(obj.name.StartsWith(AdUtils.ad_name.ToLower())){
                            image.sprite = sp;
                        }
                    }
                }
                objs = null;
                // False keeps the loaded sprites alive, since they are still on screen.
                www.assetBundle.Unload(false);
            }
            // The button is shown on both failure and success.
            button.gameObject.SetActive(true);
        }

        yield return new WaitForSeconds(AdUtils.default_wait);
    }

    void Check(){
        // A missing key reads as 0; past the limit, the whole cache is cleared and the counter
        // restarts at 0.
        if(PlayerPrefs.GetInt(AdUtils.key_latest)>AdUtils.max_latest){
            Caching.CleanCache();
            PlayerPrefs.SetInt(AdUtils.key_latest,0);
            PlayerPrefs.Save();
        }
    }

    Sprite Choose(string lang) {
        Sprite sp = null;
        // Only "zh" gets its own sprite; every other language falls back to the English one.
        switch (lang) {
            case "zh": 
                sp = zh_sprite;
            break;

            case "en":
            case "es":
            default:
                sp = en_sprite;
            break;
        }
        return sp;
    }

	public void Next(){
		// The flag makes the level load only once, even if Next is called again.
		if(!nextLoaded){
			Application.LoadLevel("Homepage");
			nextLoaded = true;
		}
	}

    public void Open() {
        Application.OpenURL(url);
    }

}
