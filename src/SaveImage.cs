/*
 * Takes a screenshot with a watermark and shows a slide-in tip with the result. A button press
 * starts the capture and shows the watermark, hiding the main UI if hideGUI is set. The taken
 * event swaps them back. The saved event shows a success or error tip for three seconds while the
 * save buttons are disabled.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class SaveImage : MonoBehaviour 
{
	public bool hideGUI = false;
	public Button ScaleButton;
	public Button ReloadButton;
	public Sprite ZoomInImage;
	public Sprite ZoomOutImage;

	public CanvasGroup ui;
	public CanvasGroup waterUI;

	public Image saveTip;
	public Image errorTip;

	public Button btn_save;
	public Button btn_Rce;

	void Start () {

	}

	void OnEnable()
	{
		// Subscribing here and unsubscribing in OnDisable keeps the handlers from running while
		// this object is disabled.
		ScreenshotManager.OnScreenshotTaken += ScreenshotTaken;
		ScreenshotManager.OnScreenshotSaved += ScreenshotSaved;
	}

	void OnDisable()
	{
		ScreenshotManager.OnScreenshotTaken -= ScreenshotTaken;
		ScreenshotManager.OnScreenshotSaved -= ScreenshotSaved;
	}

	public void OnSaveScreenshotPress()
	{
		ScreenshotManager.SaveScreenshot("groundmat", "groundmat", "jpeg");
		
		if (hideGUI) 
		{
			ui.alpha = 0;
		}
		// The watermark is shown just before the capture so it appears in the picture.
		// ScreenshotTaken hides it again.
		waterUI.alpha = 1;
	}

	void ScreenshotTaken(Texture2D image)
	{
		ui.alpha = 1;
		waterUI.alpha = 0;
	}

	void ScreenshotSaved(string path)
	{
		StartCoroutine(ShowTip());
	}

	IEnumerator ShowTip()
	{
		// Turning off the Button components blocks new saves for about 4 s: 3 s of tip display
		// plus 1 s after it slides out.
		btn_save.enabled = false;
		btn_Rce.enabled = false;
		if(ScreenshotManager.saved == SaveStatus.SAVED){
			// The tip slides to local y 0 to show and back to 550 to hide, taking 0.3 s each way.
			saveTip.transform.DOLocalMoveY(0,0.3f);
			yield return new WaitForSeconds(3f);
			saveTip.transform.DOLocalMoveY(550,0.3f);
		}
		else
		{
			errorTip.transform.DOLocalMoveY(0,0.3f);
			yield return new WaitForSeconds(3f);
			errorTip.transform.DOLocalMoveY(550,0.3f);
		}
		yield return new WaitForSeconds(1f);
		btn_save.enabled = true;
		btn_Rce.enabled = true;
	}
}
