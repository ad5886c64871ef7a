/*
 * Runs the home screen: it picks the interface language at startup, opens and closes popups by
 * tweening their scale between zero and one, and sends the user to other scenes. Scene buttons set
 * the private loadar field and call StartScenes, which stores a scene name in LoadAr.scence and
 * loads the LoadAr scene. The speech mode checks the network first and may show an error or a
 * prompt instead. Stamp_* methods choose a scene type that Stamp uses to copy a PDF out of the app
 * package and pass it to the Android activity for sharing.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using DG.Tweening;
using I2.Loc;

using System.IO;

public class Homepage_UGUI : MonoBehaviour {

	#region prop
	private int curcardindex;
	public float blinkspeed;
	public float baseintense;
	public float waveintense;
	public float shiftdelaytime;
	public GameObject uiroot;
	public GameObject dialog_prefab;
	public GameObject panel_collider;

	private AudioSource audioSource;  
	 public AudioClip bu; 

	public Image wifi;
	public Image dayinye;
	public Text wifiTs;
    
	public Image error_Tishi;
	public Sprite shop;
	public Image propmtWindow; 
	public Button btn_buy;
	public Button btn_help;
	public Button btn_print;
	public GameObject mask;

	
	public Image lauguageWindow;

	private Vector3 shownScale = new Vector3(1, 1, 1);
	private Vector3 hiddenScale = new Vector3(0, 0, 0);
	private float animationTime = 0.3f;

	/// <summary>
	/// Set by the ChangeLoader methods and read only by StartScenes; starts on the land card scene.
	/// </summary>
	private LoadArs loadar = LoadArs.CardAr_land;
	private SceneType sceneType = SceneType.land;
	private bool over = true;
	public Text iswifi;

	public LanguageSource language;
	#endregion
	void Awake()
	{
		Caching.CleanCache();
		audioSource = GetComponent<AudioSource>();  
		Resources.UnloadUnusedAssets ();
		Application.targetFrameRate = 30;
		// Uses the saved "CurLang" preference when one exists; otherwise CheckLocalLang2 detects a
		// language and saves it.
		if (PlayerPrefs.GetString ("CurLang", "none") != "none") {
			LocalizationManager.CurrentLanguage = PlayerPrefs.GetString ("CurLang");
		} else {
			CheckLocalLang2 ();
		}
	}

	/// <summary>
	/// exitTime and exitNum drive the double-Escape quit in Update; both reset every 1.5 seconds.
	/// </summary>
	private float exitTime;
	private int exitNum = 0;
	public void ShowDayinye()
	{
		dayinye.rectTransform.DOScale(shownScale, animationTime);
	}

	public void CloseDayinye()
	{
		dayinye.rectTransform.DOScale(hiddenScale, animationTime);
	}

	public void ChangetoShop()
	{
		propmtWindow.rectTransform.DOScale(new Vector2(1, 1), animationTime);
	}

	public void CLoseWindow()
	{
		propmtWindow.rectTransform.DOScale(Vector2.zero, animationTime);
	}

	public void ToShop()
	{
		Application.LoadLevel("Shop");
	}
	
	public void DoCollider(bool _bshow = true)
	{
		panel_collider.gameObject.SetActive(_bshow);
	}

	public void PlaySound()
	{
		AudioSource.PlayClipAtPoint(bu, Vector3.zero);
	}

	private void SetLangUI()
	{
		GlobalVal.ReadXml();
		Langue langue = GlobalVal.GetCurLang();
		string str = System.Enum.GetName (typeof(Langue), langue);
		print(str);
	}

	#region loadar 
	public void ChangeLoader_toOcean()
	{
		loadar = LoadArs.CardAr_ocean;
		StartScenes ();
	}
	public void ChangeLoader_toLand()
	{
		loadar = LoadArs.CardAr_land;
		StartScenes ();
	}
	public void ChangeLoader_toSky()
	{
		loadar = LoadArs.CardAr_sky;
		StartScenes ();
	}
	public void ChangeLoader_toCity()
	{
		loadar = LoadArs.CardAr_city;
		StartScenes ();
	}

	/// <summary>
	/// DropMe wires ChangeLoaderC and ChangeLoaderS to its buttons; C opens the land card scene and
	/// S opens the speech scene.
	/// </summary>
	public void ChangeLoaderC()
	{
		loadar = LoadArs.CardAr_land;
		StartScenes ();
	}

	public void ChangeLoaderS()
	{
		loadar = LoadArs.SpeechAr;
		StartScenes ();
	}

	public void ChangeLoaderP()
	{
		loadar = LoadArs.PetAr;
		StartScenes ();
	}

	public void ChangeLoaderQ()
	{
		loadar = LoadArs.CheckQRCode;
		StartScenes ();
	}

	public void ChangeLoaderH()
	{
		loadar = LoadArs.HomePage;
		StartScenes ();
	}

	IEnumerator Error_Tishi()
	{
		error_Tishi.rectTransform.DOScale(new Vector2(1, 1), animationTime);
		yield return new WaitForSeconds(3f);
		error_Tishi.rectTransform.DOScale(Vector2.zero, animationTime);
	}

	/// <summary>
	/// Every branch stores a scene name and loads the LoadAr scene through HideAllCards, except the
	/// speech mode, which loads only on a local network connection.
	/// </summary>
	public void StartScenes()
	{
		print ("StartScenes");
		switch (loadar) 
		{
		case LoadArs.CardAr_land:
			LoadAr.scence = "Ar_land";
			HideAllCards ();
			break;
		case LoadArs.CardAr_sky:
			LoadAr.scence = "Ar_sky";
			HideAllCards ();
			break;
		case LoadArs.CardAr_ocean:
			LoadAr.scence = "Ar_ocean";
			HideAllCards ();
			break;
		case LoadArs.CardAr_city:
			LoadAr.scence = "Ar_vehicles";
			HideAllCards ();
			break;
		case LoadArs.SpeechAr:
			LoadAr.scence = "voicescene";
			// With no network, a three-second error prompt appears and nothing loads. On mobile
			// data, a prompt opens instead, although LoadAr.scence has already been set.
			switch (Application.internetReachability) 
			{
			case NetworkReachability.NotReachable:

				StartCoroutine (Error_Tishi ());
				break;

			case NetworkReachability.ReachableViaLocalAreaNetwork:
				HideAllCards();
				break;

			case NetworkReachability.ReachableViaCarrierDataNetwork://蜂窝网络
				OpenChiren("ertongsuo1");
				break;
			}
			break;
		case LoadArs.PetAr:
			LoadAr.scence = "PetMode";
			HideAllCards ();
			break;
		case LoadArs.CheckQRCode:
			LoadAr.scence = "CheckQRCode";
			HideAllCards ();
			break;
		// Values not listed fall through to the home page.
		default:
			case LoadArs.HomePage:
			LoadAr.scence = "Homepage";
			HideAllCards ();
			break;
		}
	}

	void OpenChiren(string information)
	{
		iswifi.GetComponent<Localize> ().SetTerm (information);
		wifi.rectTransform.DOScale(shownScale, animationTime);
		// Random.Range with int bounds excludes the upper bound, so ts is 0, 1 or 2, and each
		// value picks a hint text and the matching Childsuo.gra shape.
		int ts = UnityEngine.Random.Range (0, 3);
		switch (ts) 
		{
		case 1:
			wifiTs.GetComponent<Localize> ().SetTerm ("ertongsuo_tishi3");
			Childsuo.gra = Graph.Circle;
			break;
		case 2:
			wifiTs.GetComponent<Localize> ().SetTerm ("ertongsuo_tishi2");
			Childsuo.gra = Graph.Square;
			break;
		default:
			case 0:
			wifiTs.GetComponent<Localize> ().SetTerm ("ertongsuo_tishi1");
			Childsuo.gra = Graph.Triangle;
			break;
		}
		Childsuo.whichScence = WhichScence.Home;
	}

	public void CloseWifi()
	{
		wifi.rectTransform.DOScale(hiddenScale, animationTime);
	}

	/// <summary>
	/// Only loads the LoadAr scene, so callers set LoadAr.scence first.
	/// </summary>
	public void HideAllCards()
	{
		Application.LoadLevel("LoadAr");
	}

	#endregion

	#region pdf

	public void Stamp_land()
	{
		sceneType = SceneType.land;
	}

	public void Stamp_sky()
	{
		sceneType = SceneType.sky;
	}

	public void Stamp_ocean()
	{
		sceneType = SceneType.ocean;
	}

	public void Stamp_vehicles()
	{
		sceneType = SceneType.vehicles;
	}


	/// <summary>
	/// Uses the scene type a Stamp_* method last set, or land if none was called.
	/// </summary>
	public void Stamp()
	{
		StartCoroutine (SendFile2 (sceneType));
	}

	private IEnumerator SendFile2(SceneType sceneType) {
		string pdfName = string.Format("matGlobal_{0}.pdf", sceneType.ToString());
		print ("print pdfName:" + pdfName);
		yield return 0;
		// The jar:file URL points inside the Android package, which File cannot read, so WWW
		// fetches it. The copy is kept in persistentDataPath and is made only when it is missing.
		string srcfile = "jar:file://" + Application.dataPath + "!/assets/" + pdfName;  
		string desfile = Application.persistentDataPath + "/" +  pdfName;
		if(!File.Exists(desfile))
		{
			WWW www = new WWW (srcfile);
			yield return www;
			
			byte[] bytes = www.bytes;
			FileStream desFS = new FileStream(desfile, FileMode.Create);
			desFS.Write(bytes, 0, bytes.Length);
			desFS.Flush();
			desFS.Close();
			desFS.Dispose();
		}
		ShareFile (desfile);
	}

    /// <summary>
    /// Passes the file path to a ShareFile method on the current Unity Android activity.
    /// </summary>
    void ShareFile(string msg)
    {

        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("ShareFile", msg);
    }
	#endregion

	#region werid open url
	public void OpenLang()
	{
		lauguageWindow.rectTransform.DOScale(shownScale, animationTime);
		Transform item = lauguageWindow.transform.GetChild(0);
	}

	public void CloseLang()
	{
		lauguageWindow.rectTransform.DOScale(hiddenScale, animationTime);
	}

	public void PlayAnim()
	{
		print ("playanim");
		Handheld.PlayFullScreenMovie ("obnotra.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput);
	}

	public void Discover()
	{
		// A device language of Chinese or Simplified Chinese opens one address, and any other
		// language opens the other.
		Langue lauguage = GetLocalLang ();
		if (lauguage == Langue.zh) {
			Application.OpenURL ("http://apps-cn.example/app/1000");
		} else {
			Application.OpenURL ("https://games.example/home");
		}
	}

	public void Explore()
	{
		print("explore");
		Application.LoadLevelAsync("Browse");
	}
	#endregion

	private void Read_Csv()
	{
		// Replaces the LanguageSource terms with the contents of Csv.csv under the data path, then
		// relocalizes every Localize component.
		string csv = System.IO.File.ReadAllText(Application.dataPath + "/Csv.csv");
		Debug.Log ("Csv: path:" + csv);
		if (language != null) 
		{
			language.Import_CSV (string.Empty, csv, eSpreadsheetUpdateMode.Replace, ',');
			LocalizationManager.LocalizeAll ();
		} 
		else 
		{
			Debug.Log ("no find LanguageSource");
		}
	}

	/// <summary>
	/// Uses the device language if it is in the XML list, otherwise English, and saves it as
	/// "CurLang".
	/// </summary>
	private void CheckLocalLang2() 
	{
		GlobalVal.ReadXml();
		Langue lauguage = GetLocalLang ();
		string lauguageStr =  EnumTool.EnumtoString(lauguage);
		print (lauguageStr);
		if (GlobalVal.alllanguage.Contains(lauguageStr)) {
			print ("00000000000000");
			LocalizationManager.CurrentLanguage = lauguageStr;
			GlobalVal.SetCurLang(lauguageStr);
			GlobalVal.audiolang = EnumTool.StringtoEnum (lauguageStr);
		}
		else
		{
			print ("11111111111111111111111");
			// Only the stored language changes here, not LocalizationManager.CurrentLanguage.
			GlobalVal.SetCurLang (Langue.en);
			GlobalVal.audiolang = Langue.en;

		}
	}
	
	private void InitDownloadedLang2()
	{
		// Treats Langue values 0 to 10 as indexes into langueDownloaded; each one listed in
		// alllanguage is marked downloaded, and the others are left as they are.
		for(int i = 0; i < 11; i++)
		{
			var lag = (Langue)i;
			string str = EnumTool.EnumtoString(lag);
			if (GlobalVal.alllanguage.Contains (str)) {
				GlobalVal.langueDownloaded [i] = true;
			}
		}
	}

	public static Langue GetLocalLang()
	{
		// Chinese and Simplified Chinese both map to zh; a language not listed, such as French,
		// falls back to en.
		Langue lauguage = Langue.en;
		SystemLanguage localLang = Application.systemLanguage ;
		switch (localLang) {
		case SystemLanguage.Chinese:
		case SystemLanguage.ChineseSimplified:
			lauguage = Langue.zh;
			break;
		case SystemLanguage.ChineseTraditional:
			lauguage = Langue.zh_TW;
			break;
		case SystemLanguage.Korean:
			lauguage = Langue.ko;
			break;
		case SystemLanguage.English:
			lauguage = Langue.en;
			break;
		case SystemLanguage.Spanish:
			lauguage = Langue.es;
			break;
		case SystemLanguage.Japanese:
			lauguage = Langue.ja;
			break;
		case SystemLanguage.Italian:
			lauguage = Langue.it;
			break;
		case SystemLanguage.German:
			lauguage = Langue.de;
			break;
		default:
			lauguage = Langue.en;
			break;
		}
		return lauguage;
	}

	void Start () {
		audioSource.Play();  
		// Seeds the random generator from the current time truncated to int, so OpenChiren's pick
		// varies between runs.
		Random.seed = (int)System.DateTime.Now.Ticks;
		GlobalVal.ReadXml ();
	}
	
	void Update ()
	{
		// The window is fixed rather than timed from the first press: presses at 0.4 s and 1.2 s
		// quit, but presses at 1.4 s and 1.6 s do not, because the counter clears at 1.5 s.
		exitTime += Time.deltaTime;
		if (exitTime >= 1.5f) {
			exitTime = 0;
			exitNum = 0;
		}
		if (Input.GetKeyDown (KeyCode.Escape)) {
			++exitNum;
			if (exitNum >= 2) {
				Debug.LogError (exitNum);
				Application.Quit ();
			}
		}
		// Hides the mask on the first frame EveryPlayBlackListManager.InitOver is true; clearing
		// over stops any later checks.
		if (EveryPlayBlackListManager.InitOver && over && mask != null) 
		{
			mask.SetActive (false);
			over = false;
		}
	}

	private void ShowAnimal(GameObject _obj)
	{
		GameObject animalobj = _obj.transform.GetChild(0).gameObject;
		animalobj.SetActive(true);
		StartCoroutine(DelayedHide(animalobj));
	}

	private IEnumerator DelayedHide(GameObject _obj)
	{
		yield return new WaitForSeconds(2f);  
		_obj.SetActive(false);
	}

	/// <summary>
	/// Fades the image in over one second, starts a two-second fade-out after two seconds, waits
	/// time more seconds and then restarts itself, looping until the object's coroutines stop.
	/// </summary>
	private IEnumerator Play_Animation(Image go, float time)
	{
		go.DOColor(new Color(1f, 1f, 1f, 1f), 1f);
		yield return new WaitForSeconds (2f);
		go.DOColor (new Color (1f, 1f, 1f, 0f), 2f);
		yield return new WaitForSeconds (time);
		StartCoroutine (Play_Animation (go, time));
	}

	public Image set;
	public void OpenSet()
	{
		set.rectTransform.DOScale(Vector2.one, animationTime);
	}

	public void CloseSet()
	{
		set.rectTransform.DOScale(Vector2.zero, animationTime);
	}

	/// <summary>
	/// Cancel runs before the panel closes, whereas SaveSet closes the panel first and then saves.
	/// </summary>
	public void CloseSets()
	{
		set.transform.GetChild(0).GetComponent<OFFManager>().Cancel();
        CloseSet();
	}

	public void SaveSet()
	{
		CloseSet();
		set.transform.GetChild(0).GetComponent<OFFManager>().Save();
		Debug.Log("save set is suceeful! setting_isExtendedTracking: " + OFFManager.setting_isExtendedTracking +"  setting_isOpenShadow: " + OFFManager.setting_isOpenShadow);
	}
}
