/*
 * Scans QR codes through the shared webcam manager, keeps an 18-character code as the activation
 * key, then asks a remote server whether this device already holds a licence and, if not, sends an
 * activation request. CatchCameraImgLoop drives the whole flow: it repeats scan, licence check and
 * activation until a key is held and either check has succeeded. Server replies pass through
 * HandleJson into fields shared by all the coroutines. On success it unlocks a scene, stores a
 * language code and loads the next scene; on failure it shows a localized error and keeps
 * scanning.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using ZXing;
using LitJson;
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;
/// <summary>
/// Its field names match the JSON keys that HandleJson looks up in a server reply.
/// </summary>
class RepInfoNew
{
	bool Statue = false;
  	//用户激活总计次数
	int AlreadyActive = 0;
	//用户所有激活次数
	int TotalActive = 5;
	string Message = string.Empty;
	int ErrorCode = -1 ;
}
public class CheckQrCodeLogin : MonoBehaviour
{
	public Text scantip;
	public Button returnbtn;
    public Button returnbtn1;
	public Text wait_label;

	/// <summary>
	/// Holds the last decoded 18-character code, or empty when the last scan gave no usable code;
	/// while empty, CatchCameraImgLoop keeps scanning.
	/// </summary>
	string key = string.Empty;
	/// <summary>
	/// Prefix of the product id; the numeric scene type is appended, so scene type 2 gives "0112".
	/// </summary>
	string cardNo = "011";

	Rect capturerect;
	MultiFormatReader reader;
	BinaryBitmap binBibmap;

	int imgW, imgH;
	string deviceID;
	/// <summary>
	/// Set by CatchCameraImg when a code of the wrong length is read, and reset at the start of
	/// each loop pass.
	/// </summary>
	bool bInvalidKey = false;
	/// <summary>
	/// Set from CheckLic's reply, and bActivated from Activate's; a held key with either flag true
	/// ends the scan loop.
	/// </summary>
	bool bRegisted = false;
	bool bActivated = false;
	string returned_msg = string.Empty;
	int returned_errorCode = -1;

	/// <summary>
	/// Filled from the server reply, and alreadyActiveCount is written into the success message.
	/// </summary>
	int alreadyActiveCount;
	int totalActiveCount;
	bool bNetError;
	RepInfoNew repinfo = new RepInfoNew();

	Texture2D captureTex=null;

	/// <summary>
	/// Stops the camera and waits half a second plus one frame before loading Homepage.
	/// </summary>
	IEnumerator BackToHome()
	{
		WebCamDeviceMgr.Instance.StopCam ();
		yield return new WaitForSeconds (0.5f);
		yield return null;
		UnityEngine.SceneManagement.SceneManager.LoadScene("Homepage");
	}
	/// <summary>
	/// Runs as a coroutine, so Start waits for the scan loop after wiring both return buttons and
	/// choosing the device id.
	/// </summary>
	IEnumerator Start()
	{	
        //  返回按钮
        if (returnbtn != null)
			returnbtn.onClick.AddListener (() =>
				{
					StartCoroutine(BackToHome());
				});
		if (returnbtn1 != null)
			returnbtn1.onClick.AddListener (() =>
				{
					StartCoroutine(BackToHome());
				});
		
		reader = new MultiFormatReader();
		deviceID = AdUtils.GetDeviceID();
		// When a Debug_QR instance exists, its virtual device id replaces the real one in every
		// server request.
		if (Debug_QR.Instance != null) {
			deviceID = Debug_QR.virtualDeviceId;
		}

		yield return StartCoroutine (CatchCameraImgLoop());
	}
	void Update()
	{
		if (Input.GetKey (KeyCode.Escape)) {
			Application.Quit ();
		}
	}

	/// <summary>
	/// Both indicator helpers set a localization term on the wait label and show it.
	/// </summary>
	void indicatorStar(string msg)
	{
        Debug.Log("激活注释代码");
        wait_label.GetComponent<I2.Loc.Localize> ().SetTerm (msg);
		wait_label.gameObject.SetActive (true);
	}
	void indicatorStop(string msg)
	{
		wait_label.gameObject.GetComponent<I2.Loc.Localize> ().SetTerm (msg);
		wait_label.gameObject.SetActive (true);
	}

	public void OnReturn(GameObject _obj)
	{
		StartCoroutine(LoadScene());
	}

	/// <summary>
	/// Only 18-character codes are mapped, and the sixth character picks the scene: '3' gives
	/// ocean, while a letter, '0' or '5'–'9' gives unknow.
	/// </summary>
	SceneType SceneTypeBy(string qrKey)
	{
		if (qrKey == null || qrKey.Length != 18)
		{
			return SceneType.unknow;
		}
		else
		{
			int tmp = 0;
			if (int.TryParse(qrKey.Substring(5, 1), out tmp))
			{
				switch (tmp)
				{
				case 1:
					return SceneType.land;
				case 2:
					return SceneType.sky;
				case 3:
					return SceneType.ocean;
				case 4:
					return SceneType.vehicles;
				}
			}
			return SceneType.unknow;
		}
	}

	/// <summary>
	/// A lowercase first letter gives "cn" only for "cn" and "us" otherwise, so "fr" gives "us";
	/// any other first character, such as "CN" or "12", gives "cn".
	/// </summary>
	string GetNation(string _key)
	{
		string nation = _key.Substring(0 ,2);
		if (nation[0] >= 'a' && nation[0] <= 'z'){
			if (nation.Equals("cn")){
				return "cn";
			}else if (nation.Equals("us")){
				return "us";
			}else{
				return "us";
			}
		}else{
			return "cn";
		}
	}

	
	/// <summary>
	/// The region comes from the key field, not from a parameter; the cn branch posts pid, did and
	/// a fixed bundle id.
	/// </summary>
	IEnumerator CheckLic(string _card, string _devid)
	{

		string result = string.Empty;
		string nation = GetNation(key);
		string url;
		if (nation.Equals("cn"))
		{
			print("cn");
			url = "https://activation-cn.example:8991/checklic_device.do";
			string param = string.Format("pid={0}&did={1}&bundleid={2}" , _card , _devid , "groundmat");
			result = MyUtility.Net.ActivationHttpPost(url , param);
		}else{
			print("us");
			url = string.Format("https://activation-us.example:9020/checklic_device.do?pid={0}&did={1}" , _card , _devid);
		}
		
		// An empty reply leaves bRegisted and the reply fields unchanged.
		if (string.IsNullOrEmpty(result))
		{
			yield break;
		}
		string message = result;
		string msg = string.Empty;
		// The out arguments write straight into the shared count and error-code fields.
		var bresult = HandleJson(message, out msg , out alreadyActiveCount , out totalActiveCount , out returned_errorCode);
		bRegisted = bresult;
		returned_msg = msg;
		
		yield break;
	}
	
	/// <summary>
	/// Statue and Message must be present, while AlreadyActive, TotalActive and ErrorCode default
	/// to 0 when absent; a reply like {"Statue":false,"Message":"x","ErrorCode":6} returns false
	/// with code 6 and both counts 0.
	/// </summary>
	bool HandleJson(string _txt, out string _message , out int _AlreadyActive , out int _TotalActive , out int _returned_errorcode)
	{
		print(_txt);
		var rep = JsonMapper.ToObject(_txt);
		// The IDictionary view gives a Contains check before the optional keys are read.
		IDictionary repDict = rep;
		
		var statue = rep["Statue"];
		var message = rep["Message"];
		JsonData jd_allac = null;
		JsonData jd_totalac = null;
		JsonData jd_ercode = null;
		if (repDict.Contains("AlreadyActive")){
			print("00");
			jd_allac = rep["AlreadyActive"];
		}
		if (repDict.Contains("TotalActive")){
			print("01");
			jd_totalac = rep["TotalActive"];
		}
		if (repDict.Contains("ErrorCode")){
			print("02");
			jd_ercode = rep["ErrorCode"];
		}
		
		_message = message.ToString();
		var result = bool.Parse(statue.ToString());
		
		_AlreadyActive = jd_allac == null ? 0 : int.Parse(jd_allac.ToString());
		print("_AlreadyActive: " + _AlreadyActive);
		_TotalActive = jd_totalac == null ? 0 : int.Parse(jd_totalac.ToString());
		print("_TotalActive: " + _TotalActive);
		_returned_errorcode = jd_ercode == null ? 0 : int.Parse(jd_ercode.ToString());
		print("_returned_errorcode: " + _returned_errorcode);
		
		return result;
	}
	
	/// <summary>
	/// Both regions post the key together with pid and did; only bActivated, the counts and the
	/// error code are updated here, not returned_msg.
	/// </summary>
	IEnumerator Activate(string _key, string _card, string _devid, string _ip)
	{
		string result = string.Empty;
		string nation = GetNation(key);
		string url;
		if (nation.Equals("cn"))
		{
			print("cn");
			url = "https://activation-cn.example:8991/activation_device.do";
			string param = string.Format("key={0}&pid={1}&did={2}&bundleid={3}" , _key , _card , _devid , "groundmat");
			result = MyUtility.Net.ActivationHttpPost(url,param); 
		}else{
			print("us");
			url = "https://activation-us.example:9020/activation_device.do";
			string param = string.Format("key={0}&pid={1}&did={2}&bundleid={3}" , _key , _card , _devid , "groundmat");
			result = MyUtility.Net.ActivationHttpPost(url,param); 
		}
		
		if (string.IsNullOrEmpty(result))
		{
			yield break;
		}
		string message = result;
		string msg = string.Empty;
		var bresult = HandleJson(message, out msg , out alreadyActiveCount , out totalActiveCount , out returned_errorCode);
		
		bActivated = bresult;
		yield break;
	}

	/// <summary>
	/// Unloads unused assets one frame at a time, collects garbage and waits a second, then loads
	/// LoadAr in fromar mode and Homepage otherwise.
	/// </summary>
	IEnumerator LoadScene()
	{
		WebCamDeviceMgr.Instance.StopCam ();
		yield return new WaitForSeconds (0.5f);
		if (GlobalVal.mode == Mode.fromar) {
			AsyncOperation asy = Resources.UnloadUnusedAssets ();
			while(!asy.isDone)
			{
				yield return 0;
			}
			System.GC.Collect ();
			yield return new WaitForSeconds (1f);
			UnityEngine.SceneManagement.SceneManager.LoadScene ("LoadAr");
		}else{
			AsyncOperation asy = Resources.UnloadUnusedAssets ();
			while(!asy.isDone)
			{
				yield return 0;
			}
			System.GC.Collect ();
			yield return new WaitForSeconds (1f);
			UnityEngine.SceneManagement.SceneManager.LoadScene("Homepage");
			
		}
		yield return 0;
	}

	IEnumerator CatchCameraImgLoop ()
	{
		// The loop exits only when a key is held and the licence check or the activation has
		// succeeded.
		while (string.IsNullOrEmpty (key) || (!bRegisted && !bActivated)) {
			bInvalidKey = false;

			yield return StartCoroutine(CatchCameraImg ());

			// The IP is fetched only while NetTool still holds an empty string.
			if (NetTool.IP.Equals(string.Empty)) 
			yield return StartCoroutine(NetTool.GetIP ());

			if (!string.IsNullOrEmpty (key)) {
				string langname = GlobalVal.GetCurLangName ();
				indicatorStar ("erweima_jihuozhong");

				string pid = cardNo + ((int)Main.sceneType).ToString();
				yield return StartCoroutine(CheckLic(pid,deviceID));

				// A device without a licence goes on to activation, and the else branch below
				// handles one that already has a licence.
				if (!bRegisted) {
					if (bNetError){
						Debug.LogError("网络错误!!!!!!!!!!!!!!!!!!!!!!!!!");
						indicatorStop("erweima_jihuoshibai1");
						yield return new WaitForSeconds(3f);
						scantip.gameObject.SetActive(false);
						continue;
					}else{
						yield return StartCoroutine(Activate(key , pid , deviceID , NetTool.IP));
						
						if (bActivated){
							
							// The scene unlocked here comes from the key's sixth character, while
							// the already-licensed branch uses Main.sceneType.
							ActivateUtils.ActivateScene(SceneTypeBy(key));

							string nation = GetNation(key);
							// Stores the two-letter region code from GetNation as the language
							// preference.
							PlayerPrefs.SetString("PocketZoo_Language",nation);
							GlobalVal.btry = false;
							indicatorStop ("erweima_jihuochenggong");
							// Every '>' in the label text is replaced by the count, so "used >"
							// with a count of 3 becomes "used 3".
							wait_label.text = wait_label.text.Replace(">" , alreadyActiveCount.ToString());
							yield return new WaitForSeconds(3f);
							// LoadScene is started without waiting; bActivated is now true, so the
							// loop ends after its half-second pause.
							StartCoroutine(LoadScene());
						}else{
							Debug.Log("激活失败: " + returned_errorCode);
							// Error codes 6 and 11 get their own messages, and every other code
							// gets the generic one.
							switch (returned_errorCode)
							{
							case 6:
								indicatorStop("erweima_jihuoshibai2");
								break;
							case 11:
								indicatorStop("erweima_jihuoshibai3");
								break;
							default:
								indicatorStop("erweima_jihuoshibai5");
								break;
							}	
							yield return new WaitForSeconds(3f);
							// After the message the scan tip is hidden and the loop scans again.
							scantip.gameObject.SetActive(false);
						}
					}
				}else{
					ActivateUtils.ActivateScene(Main.sceneType);
					string nation = GetNation(key);
					PlayerPrefs.SetString("PocketZoo_Language",nation);
					GlobalVal.btry = false;
					Debug.Log("已经激活");
					indicatorStop ("erweima_jihuochenggong");
					wait_label.text = wait_label.text.Replace(">" , alreadyActiveCount.ToString());
					yield return new WaitForSeconds(3f);
					StartCoroutine(LoadScene());
				}
			} else if (bInvalidKey) {
				Debug.Log("激活失败:" + returned_errorCode);
				switch (returned_errorCode)
				{
				case 6:
					indicatorStop("erweima_jihuoshibai2");
					break;
				case 11:
					indicatorStop("erweima_jihuoshibai3");
					break;
				default:
					indicatorStop("erweima_jihuoshibai5");
					break;
				}	
				yield return new WaitForSeconds(3f);
				scantip.gameObject.SetActive(false);
			} 
			
			yield return new WaitForSeconds (0.5f);
		}
	}

	/// <summary>
	/// Runs one camera scan, decodes it with ZXing and trims the text; a 20-character code sets
	/// bInvalidKey and clears key, and an empty decode clears key without the flag.
	/// </summary>
	public IEnumerator CatchCameraImg()
	{
		yield return StartCoroutine(WebCamDeviceMgr.Instance.StartScanOnce());
		binBibmap = WebCamDeviceMgr.Instance.BinaryBitmap;
		
		// With no bitmap, key keeps its previous value.
		if (binBibmap != null && binBibmap.Width > 0)
		{
			Result result = reader.decode(binBibmap);
			string qrcode = string.Empty;
			if (result != null){
				string str = result.Text;
				qrcode = str.Trim();
			}
			if (qrcode.Length > 0 && qrcode.Length != 18) {
				bInvalidKey = true;
			}
			
			if (qrcode.Length != 18) {
				key = string.Empty;
			}else{
				key = qrcode;
			}
			
			binBibmap = null;
		}
	}

}
