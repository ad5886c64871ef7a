/*
 * Drives the AR capture screen: taking photos, recording clips of up to fifteen seconds, and the
 * confirm dialog that follows either one. For a recording, the record button starts a coroutine
 * that shows a three-second countdown and then starts the recording library, while Update fills a
 * progress bar until maxTime. For a photo, the save button asks ScreenshotManager for a shot, and
 * its callbacks make a half-size copy and open the dialog. Confirm runs ShareEvent, which copies
 * the recorded video into the gallery folder or tells ScreenshotManager to save the picture;
 * cancel closes the dialog. The flags isSavePicOrVideo, isRecording, isStart and isCenter carry
 * state between these coroutines, Update and ShowTip.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using DG.Tweening;
using EasyAR;
using System.Runtime.InteropServices;
using DG.Tweening.Core;

public
class VideoControll : MonoBehaviour
{
	[DllImport("__Internal")]
	private static extern int SaveRecordVideo(string path);

	/// <summary>
	/// Set by the first instance to reach Awake; later instances leave it unchanged.
	/// </summary>
	public static VideoControll Instance { get; private set; }
	public Button btn_start;
	public Button btn_share;
	public Button btn_cancel;
	/// <summary>
	/// Maximum recording length in seconds. Update divides by it for the progress bar and stops the
	/// recording once time reaches it.
	/// </summary>
	private int maxTime = 15;
	private float time;
	public Scrollbar sroll;
	private bool isSupport;
	private string videoPath;
	private bool isStart;
	private bool isCountDown;
	/// <summary>
	/// Countdown seconds shown before recording starts; StartRecord resets it to 3 and Update
	/// lowers it each frame.
	/// </summary>
	private float txttime = 3f;
	private float startPostion;
	private float endPostion;
	private Text txtTip;
	private string tipContext;
	private Langue currentLan;
	/// <summary>
	/// When true, ShowTip centres the tip text; otherwise the text goes to tip_TopPos, 30 units up.
	/// </summary>
	private bool isCenter;

	private Vector2 tip_TopPos = new Vector2(0, 30);

	/// <summary>
	/// Enables or disables the photo, record and reset buttons together.
	/// </summary>
	public void SetButtons(bool actived)
	{
		btn_saveImag.interactable = actived;
		btn_start.interactable = actived;
		btn_Reset.interactable = actived;
	}

	public void BtnSwitchCam()
	{
		Main.Instance.OnBtnSwitchCam();
	}

	private string appName;

	/// <summary>
	/// 是否中文
	/// </summary>
	bool IsZHEnviroument()
	{
		return false;

	}

	void Awake() {
		if (Instance == null) {
			Instance = this;
		}
		// The camera switch button is usable only when more than one camera is reported.
		btnSwitchCam.interactable = WebCamDeviceMgr.HasMoreCamera ();
		currentLan = Langue.zh;
		wechatplugins = FindObjectOfType<WeChatPluginScript>();
	}

	/// <summary>
	/// Marks the pending save as a photo so ShareEvent takes the picture branch. It also hides the
	/// whole UI group so the UI stays out of the capture; ScreenshotTaken restores the alpha.
	/// </summary>
	public void OnSaveScreenshotPress() 
	{
		isSavePicOrVideo = true;
		txtTip.rectTransform.anchoredPosition = tip_TopPos;
		ScreenshotManager.SaveScreenshot("groundmat", appName, "jpeg", new Rect());
		if (ui != null ) {
			ui.alpha = 0;
		}
	}

	void ScreenshotTaken(Texture2D image)
	{
		btn_cancel.gameObject.SetActive(true);
		btn_share.gameObject.SetActive(true);
		if (ui != null ) {
			ui.alpha = 1;
		}
		Destroy(sharePicture);
		sharePicture = image;

		// Builds a half-size copy by sampling every second pixel in both directions, so a 1080 by
		// 1920 shot becomes 540 by 960, and pixel (4, 6) lands at (2, 3).
		sharePicture = new Texture2D (image.width / 2, image.height / 2, TextureFormat.RGB24, false, true);
		for (int x = 0; x < image.width; x=x+2) {
			for (int y = 0; y < image.height; y = y + 2) {
				Color color = image.GetPixel (x, y);
				sharePicture.SetPixel (x / 2, y / 2, color);
			}
		}

		btnControllObj.SetActive(true);
		txtShare.gameObject.GetComponent<I2.Loc.Localize> ().SetTerm ("ar_baocun");

		txtTip.gameObject.GetComponent<I2.Loc.Localize> ().SetTerm ("ar_baocuenbendiqueren");

		// The mask and its collider block touches behind the confirm dialog until confirm or
		// cancel turns them off.
		mask.enabled = true;
		mask.GetComponent<Collider>().enabled = true;
		// Killing running tweens first stops an earlier shrink tween from fighting this pop-up.
		shortTip.rectTransform.DOKill();
		shortTip.rectTransform.DOScale(1, 0.3f);
	}

	/// <summary>
	/// Result tips are centred, and which term is shown depends on whether ScreenshotManager
	/// reports the save as done.
	/// </summary>
	void ScreenshotSaved(string path)
	{
		isCenter = true;
		if (ScreenshotManager.saved == SaveStatus.SAVED) {
			StartCoroutine (ShowTip("ar_baocunxiangce"));
		} else {
			StartCoroutine (ShowTip("ar_baocunshibai"));
		}
	}

	public Sprite[] cdsprite;
	public Image cdimage;

	public Button btn_controll;
	public Transform tran_contorll;
	public CanvasGroup ui;

	private bool canMove = true;

	public Image shortTip;

	public GameObject btnControllObj;

	public Button btn_Reset;

	public Button btn_saveImag;

	public Text txtCancel;
	public Text txtShare;

	public Button UIButtonControll;

	public Sprite UIControllSprON;
	public Sprite UIControllSprOFF;

	[HideInInspector]
	public int scaleCount = -1;


	public Vector3 endValue = new Vector3(0, -250, 0);

	private WeChatPluginScript wechatplugins;
	private Texture2D sharePicture;
	private float[] scaleArr = new float[] {1.5f, 2.5f, 3.5f, 4.5f};

	public bool isRecording;

	public Button[] btn_Update;

	public bool isSavePicOrVideo;

	public Button btnSwitchCam;

	private bool isTurnOn;

	public RectTransform[] ImgList;

	public Image mask;

	void InitUI()
	{
		
	}

	/// <summary>
	/// Slides each image to y -300, with a 0.03 second stagger between starts.
	/// </summary>
	IEnumerator MoveTurnDown()
	{
		foreach (var item in ImgList)
		{
			item.DOLocalMoveY(-300, 0.3f);
			yield return new WaitForSeconds(0.03f);
		}
	}

	/// <summary>
	/// Fans the images out upward at a fixed step. With the default step of 100, image 0 goes to
	/// -150 and image 2 to 50; on wide screens the step is 90 and every image shifts down 20, so
	/// image 2 goes to 10.
	/// </summary>
	IEnumerator MoveTurnUp()
	{
		float deltaPosY = 100;
		float nudgeY = 0;
		if(UI_matchWideScreen.IsWideScreen()) {
			deltaPosY = 90;
			nudgeY = 20;
		}
		for (int i = 0; i < ImgList.Length; i++) {
			ImgList[i].DOLocalMoveY (deltaPosY * i - 150 - nudgeY, 0.3f);
			yield return new WaitForSeconds (0.03f);
		}
	}

	/// <summary>
	/// Scales each image in turn; stayTime is the stagger between starts, not how long each image
	/// holds its scale.
	/// </summary>
	IEnumerator MoveTurnDownSclae(Vector3 value, float time, float stayTime)
	{
		foreach (var item in ImgList)
		{
			item.DOScale(value, time);
			yield return new WaitForSeconds(stayTime);
		}
	}

	void OnEnable()
	{
		// Toggles the image list. When it is open, the images slide down and shrink to zero; when
		// it is closed, they fan out and grow to full size, and the button sprite swaps to match.
		UIButtonControll.onClick.AddListener(() => {
			if(isTurnOn) {
				UIButtonControll.GetComponent<Image>().sprite = UIControllSprOFF;
				StartCoroutine(MoveTurnDown());
				StartCoroutine(MoveTurnDownSclae(Vector3.zero, 0.3f, 0.03f));
			}else{
				UIButtonControll.GetComponent<Image>().sprite = UIControllSprON;
				StartCoroutine(MoveTurnUp());
				StartCoroutine(MoveTurnDownSclae(Vector3.one, 0.3f, 0.01f));
				
			}
			isTurnOn = !isTurnOn;
		});

		// These subscriptions are removed in OnDisable, and every button listener added here is
		// cleared there too, so enabling again does not stack duplicate handlers.
		ScreenshotManager.OnScreenshotTaken += ScreenshotTaken;
		ScreenshotManager.OnScreenshotSaved += ScreenshotSaved;
		isSupport = Everyplay.IsRecordingSupported();
		Everyplay.ReadyForRecording += ReadyForRecording;

		btn_saveImag.onClick.AddListener(()=>{ OnSaveScreenshotPress();});

		btn_start.onClick.AddListener(() => { 
			StartCoroutine(StartRecord());
		});
		// Confirm gives back the photo and record buttons only if an animal is currently present,
		// while the extra buttons always come back. The mask lifts before ShareEvent finishes the
		// save.
		btn_share.onClick.AddListener(() => { 
			if(Main.Instance.CurrentAnimal != null) {
				btn_saveImag.interactable = true;
				btn_start.interactable = true;
			}
			for(int i = 0; i < btn_Update.Length; i++) {
				if(btn_Update[i]) {
					btn_Update[i].interactable = true;
				}
			}
			mask.enabled = false;
			mask.GetComponent<Collider>().enabled = false;
			StartCoroutine(ShareEvent()); 
		});

		btn_cancel.onClick.AddListener(() => {
			isRecording = false;
			if(Main.Instance.CurrentAnimal != null) {
				btn_saveImag.interactable = true;
				btn_start.interactable = true;
			}
			for(int i = 0; i < btn_Update.Length; i++) {
				if(btn_Update[i]) {
					btn_Update[i].interactable = true;
				}
			}
			btnControllObj.SetActive(false);
			mask.enabled = false;
			mask.GetComponent<Collider>().enabled = false;
			shortTip.rectTransform.DOKill();
			shortTip.rectTransform.DOScale(0,0.2f);

			// Cancel sets ScreenshotManager's pending-save value to -1, while confirm sets it to 1
			// in ShareEvent.
			ScreenshotManager.instance.waitForYesToSaveScreenShot = -1;
		});

		// In these two scenes the reset button gets no handler.
		if (Application.loadedLevelName == "voicescene" || Application.loadedLevelName == "PetMode") {
			btn_Reset.onClick.RemoveAllListeners ();
		} else {
			btn_Reset.onClick.AddListener (() => {
				StartCoroutine (Main.Instance.ResetTracker ());
			});
		}

		InitTrackLostUI();
	}

	private string path;
	/// <summary>
	/// Waits one frame first. Saves into the Camera subfolder when it exists, otherwise directly
	/// into DCIM. ExistPath, called before the copy, fills path with the session folder. File.Copy
	/// overwrites, so two saves named within the same second replace each other.
	/// </summary>
	IEnumerator SaveVideo(string name)
	{
		yield return 0;
		string fileName = "/screen-0.mp4";
		string videoname = string.Empty;
		if(System.IO.Directory.Exists("/mnt/sdcard/DCIM/Camera")) {
			videoname = "/mnt/sdcard/DCIM/Camera/popupzoo-" + name + ".mp4";
		}else{
			videoname = "/mnt/sdcard/DCIM/popupzoo-" + name + ".mp4";
		}
		string storePath = "/mnt/sdcard/DCIM";
		if(!System.IO.Directory.Exists(storePath)) {
			System.IO.Directory.CreateDirectory(storePath);
		}
		if (ExistPath()) {
			System.IO.File.Copy(path + fileName, videoname, true);
			yield return new WaitForSeconds(1.0f);
			StartCoroutine(ShowTip("ar_baocuenbendi"));
		}
		else {
			print ("not find video file");
		}
		
	}

	public bool ExistPath()
	{
		// Replaces "files" with "cache" in the persistent data path to reach the sessions folder.
		// Stores the first session directory found in path for SaveVideo.
		string sessionPath = Application.persistentDataPath.Replace("files", "cache") + "/sessions";
		if(!System.IO.Directory.Exists(sessionPath)) {
			return false;
		}
		var dirs = System.IO.Directory.GetDirectories(sessionPath);
		if(dirs.Length > 0) {
			path = dirs[0];
			return true;
		}
		return false;
	}


	private string GetRecordPath()
	{
		// Returns the first file ending in mp4 in the first session directory, or null when there
		// is no directory or no such file.
		string sessionPath = Application.temporaryCachePath.Replace("Library/Caches", "tmp/Everyplay/session");
		var dirs = System.IO.Directory.GetDirectories(sessionPath);
		if(dirs.Length > 0) {
			string first = dirs[0];
			var files = System.IO.Directory.GetFiles(first);
			for(int i = 0; i < files.Length; i++) {
				if(files[i].EndsWith("mp4")) {
					return files[i];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Hides the tip and dialog at once, waits for that, then branches on isSavePicOrVideo. A video
	/// is copied out under a time-stamped name; a photo is left to ScreenshotManager through the
	/// value 1.
	/// </summary>
	IEnumerator ShareEvent()
	{
		shortTip.rectTransform.DOKill();
		shortTip.transform.localScale = Vector3.zero;

		btnControllObj.SetActive(false);
		yield return new WaitForSeconds(0.3f);
		if (!isSavePicOrVideo) {
			isRecording = false;
			StartCoroutine (SaveVideo (DateTime.Now.ToString ("HH-mm-ss_dd-MM-yy")));
		} else {
			ScreenshotManager.instance.waitForYesToSaveScreenShot = 1;
		}
	}

	/// <summary>
	/// Callback from the recording library; its answer replaces the support check made in OnEnable.
	/// </summary>
	void ReadyForRecording(bool enabled)
	{
		isSupport = enabled;
		print("Everyplaysupport:" + isSupport);
	}

	/// <summary>
	/// With no tracked target, record, photo and reset stay disabled until another call enables
	/// them.
	/// </summary>
	public void InitTrackLostUI()
	{
		btn_start.interactable = false;
		btn_saveImag.interactable = false;
		btn_Reset.interactable = false;
	}

	public void InitTrackFoundUIOnRecording()
	{
		btn_start.interactable = false;
		btn_saveImag.interactable = false;
	}
	public void InitTrackLostUIOnRecording()
	{
		btn_start.interactable = false;
		btn_saveImag.interactable = false;
	}

	void Start()
	{
		if (txtCancel.gameObject.GetComponent<I2.Loc.Localize> () == null) {
			txtCancel.gameObject.AddComponent<I2.Loc.Localize> ();
		}
		txtCancel.gameObject.GetComponent<I2.Loc.Localize> ().SetTerm ("tongyong_quxiao");

		if (txtShare.gameObject.GetComponent<I2.Loc.Localize> () == null) {
			txtShare.gameObject.AddComponent<I2.Loc.Localize> ();
		}
		txtShare.gameObject.GetComponent<I2.Loc.Localize> ().SetTerm ("ar_baocun");

		scaleCount = 0;
		// The control panel toggles between its starting x and 100 units to the left; canMove
		// tracks which way the next click moves it.
		startPostion = tran_contorll.localPosition.x;
		endPostion = startPostion - 100;
		btn_controll.onClick.AddListener(()=>{
			if(canMove) {
				tran_contorll.DOLocalMoveX(endPostion, 0.3f);
			}else{
				tran_contorll.DOLocalMoveX(startPostion, 0.3f);
			}
			canMove = !canMove;
		});

		txtTip = shortTip.GetComponentInChildren<Text>();
		if (txtTip.gameObject.GetComponent<I2.Loc.Localize> () == null) {
			txtTip.gameObject.AddComponent<I2.Loc.Localize> ();
		}

		
		InitUI ();
		if(currentLan == Langue.zh) {
			appName = "Ground mat";
		}
		else {
			appName = "Ground mat";
		}
		InitTrackLostUI ();
	}

	/// <summary>
	/// When recording is supported, it disables every capture button, shows the countdown and the
	/// "startRec" tip, and waits three seconds. It then starts recording, and sets isStart only
	/// after another 0.3 seconds, so Update begins timing then. When recording is unsupported, it
	/// shows a centred tip and clears isRecording.
	/// </summary>
	IEnumerator StartRecord()
	{
		isSavePicOrVideo = false;
		btn_saveImag.interactable = false;
		btn_start.interactable = false;
		if (isSupport) {
			for(int i = 0; i < btn_Update.Length; i++) {
				if(btn_Update[i]) {
					btn_Update[i].interactable = false;
				}
			}
			isRecording = true;

			isCountDown = true;
			cdimage.gameObject.SetActive(true);
			txttime = 3;

			isCenter = false;

			mask.enabled = false;
			mask.GetComponent<Collider>().enabled = false;
			StartCoroutine(ShowTip("startRec"));
			yield return new WaitForSeconds(3.0f);
			time = 0;
			sroll.size = 0;
			sroll.gameObject.SetActive(true);
			Everyplay.StartRecording();
			yield return new WaitForSeconds(0.3f);
			isStart = true;
		}
		else {
			mask.enabled = true;
			isCenter = true;
			StartCoroutine(ShowTip("nosupport"));
			isRecording = false;
		}
	}

	/// <summary>
	/// Normal end, started from Update at maxTime: stops recording, then after a short pause opens
	/// the confirm dialog with the mask blocking input.
	/// </summary>
	IEnumerator EndRecod()
	{
		yield return new WaitForSeconds(0.3f);
		Everyplay.StopRecording();
		sroll.gameObject.SetActive(false);
		isStart = false;
		yield return new WaitForSeconds(0.3f);
		btnControllObj.SetActive(true);
		tipContext = "share";
		if (txtTip.gameObject.GetComponent<I2.Loc.Localize> () == null) {
			txtTip.gameObject.AddComponent<I2.Loc.Localize> ();
		}
		txtShare.gameObject.GetComponent<I2.Loc.Localize> ().SetTerm ("ar_baocun");
		txtTip.gameObject.GetComponent<I2.Loc.Localize> ().SetTerm ("ar_baocuenbendiqueren");
		mask.enabled = true;
		mask.GetComponent<Collider>().enabled = true;
		shortTip.rectTransform.DOScale(1, 0.3f);
		btn_cancel.gameObject.SetActive(true);
		btn_share.gameObject.SetActive(true);
	}
	/// <summary>
	/// 如果中途退出ar
	/// 
	/// </summary>
	public void EndRecordOutSide()
	{
		if(isRecording)
			StartCoroutine(EndRecordByError());
	}

	/// <summary>
	/// Used when leaving mid-recording. It stops at once instead of after a pause, and leaves the
	/// mask off rather than turning it on.
	/// </summary>
	IEnumerator EndRecordByError()
	{
		Everyplay.StopRecording();
		sroll.gameObject.SetActive(false);
		isStart = false;
		yield return new WaitForSeconds(0.3f);
		btnControllObj.SetActive(true);
		mask.enabled = false;
		mask.GetComponent<Collider>().enabled = false;
		sroll.gameObject.SetActive(false);
	}

	/// <summary>
	/// Shows a localized tip for two seconds, shrinks it over 0.3 seconds and runs act when the
	/// shrink completes, then turns the mask off: about 2.3 seconds in all. The "startRec" and
	/// "camAutho" tips hide cancel and confirm; every other tip shows them.
	/// </summary>
	IEnumerator ShowTip(string tip, Action act = null)
	{
		if (tip == "startRec" || tip == "camAutho") {
			btn_cancel.gameObject.SetActive(false);
			btn_share.gameObject.SetActive(false);
		} else {
			btn_cancel.gameObject.SetActive (true);
			btn_share.gameObject.SetActive (true);
		}
		if(isCenter) {
			txtTip.rectTransform.anchoredPosition = Vector2.zero;
		}
		else {
			txtTip.rectTransform.anchoredPosition = tip_TopPos;
		}
		if (txtTip.gameObject.GetComponent<I2.Loc.Localize> () == null) {
			txtTip.gameObject.AddComponent<I2.Loc.Localize> ();
		}


		// When recording is unsupported and an animal is present, the capture buttons come back
		// and the dialog buttons are hidden again.
		if(Main.Instance.CurrentAnimal != null && tip == "nosupport") {
			btn_saveImag.interactable = true;
			btn_start.interactable = true;
			btn_cancel.gameObject.SetActive(false);
			btn_share.gameObject.SetActive(false);
		}

		txtTip.gameObject.GetComponent<I2.Loc.Localize> ().SetTerm(tip);
		shortTip.rectTransform.DOScale(1, 0.3f);
		yield return new WaitForSeconds(2.0f);
		shortTip.rectTransform.DOScale(0,0.3f).OnComplete(()=>{
			if(act != null) {
				act();
			}
		});
		yield return new WaitForSeconds(0.3f);
		mask.enabled = false;
	}

	public void ShowCamAuthoTip(string tip)
	{
		StartCoroutine(ShowTip(tip));
	}

	void OnDisable()
	{
		btn_start.onClick.RemoveAllListeners();
		btn_cancel.onClick.RemoveAllListeners();
		btn_share.onClick.RemoveAllListeners();
		btn_saveImag.onClick.RemoveAllListeners();
		UIButtonControll.onClick.RemoveAllListeners();
		btn_Reset.onClick.RemoveAllListeners();
		ScreenshotManager.OnScreenshotTaken -= ScreenshotTaken;
		ScreenshotManager.OnScreenshotSaved -= ScreenshotSaved;
		Everyplay.ReadyForRecording -= ReadyForRecording;
	}

	void Update()
	{
		// txttime rounds to the digit shown: 2.6 rounds to 3 and uses sprite index 2, while 1.4
		// rounds to 1 and uses index 0. Once txttime falls to 1.1 or below, the image hides;
		// starting from 3, that takes about 1.9 seconds.
		if(isCountDown) {
			if(txttime > 1.1f) {
				txttime -= Time.deltaTime;
				int shownSecond = int.Parse(txttime.ToString("0"));
				cdimage.sprite = cdsprite[shownSecond - 1];
			}
			else {
				cdimage.gameObject.SetActive(false);
			}
		}
		// While recording, the buttons are forced off every frame and the bar fills as time over
		// maxTime, half full at 7.5 seconds. At 15 seconds the recording ends.
		if(isStart) {
			mask.enabled = false;
			mask.GetComponent<Collider>().enabled = false;
			btn_start.interactable = false;
			btn_saveImag.interactable = false;
			time += Time.deltaTime;
			sroll.size = (time / maxTime);
			if(time >= maxTime) {
				isStart = false;
				StartCoroutine(EndRecod());
				sroll.gameObject.SetActive(false);
			}
		}
	}
}
