/*
 * Drives a fold-out menu of four buttons (switch camera, screenshot, record, re-find) under a box
 * button. Each press of the box button flips isBoxOpen, swaps its sprite and starts two staggered
 * coroutines, one tweening each button's local Y and one its scale, so the buttons fan out or
 * collapse one after another. The other handlers forward to Main, VideoControll and
 * ScreenshotManager.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
public class BoxPanel : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup ui;

    [SerializeField]
    private Sprite sprBoxNormal;
    [SerializeField]
    private Sprite sprBoxOpen;

    [SerializeField]
    private Button btnSwitchCam;
    [SerializeField]
    private Button btnScreenshot;
    [SerializeField]
    private Button btnRecordVideo;
    [SerializeField]
    private Button btnRefound;

    [SerializeField]
    private Button btnBox;

    private bool isBoxOpen;

    RectTransform[] btnRectTransform;

    bool isShare;
	// Use this for initialization
    void Start()
    {
        // The order here sets each button's slot in MoveTurnUp and the stagger order. BtnBox needs
        // this array, so the box must not be pressed before Start runs.
        btnRectTransform = new RectTransform[4]{btnSwitchCam.GetComponent<RectTransform>(),
                                                btnScreenshot.GetComponent<RectTransform>(),
                                                btnRecordVideo.GetComponent<RectTransform>(),
                                                btnRefound.GetComponent<RectTransform>()
        };
    }

    public void BtnBox()
    {
        isBoxOpen = !isBoxOpen;

        btnBox.GetComponent<Image>().sprite = isBoxOpen ? sprBoxOpen : sprBoxNormal;

        if (isBoxOpen)
        {
            StartCoroutine(MoveTurnUp());

            // Opening grows the buttons with a 0.01 s stagger while the moves use 0.03 s; closing
            // shrinks them with a 0.03 s stagger.
            StartCoroutine(MoveTurnDownSclae(Vector3.one, 0.3f, 0.01f));
        }
        else
        {
            StartCoroutine(MoveTurnDown());

            StartCoroutine(MoveTurnDownSclae(Vector3.zero, 0.3f, 0.03f));
        }

    }

    public void BtnSwitchCam()
    {
        Main.Instance.OnBtnSwitchCam();
    }

    public void BtnScreenshot()
    {
        OnSaveScreenshotPress();
    }

    public void BtnRecordVideo()
    {
        // Invokes the record button's onClick, so recording goes through the same handlers as a
        // direct tap.
        VideoControll.Instance.btn_start.onClick.Invoke();
    }

    public void BtnRefound()
    {
        // The coroutine runs on this component, so the reset stops if this object is disabled or
        // destroyed.
        StartCoroutine(Main.Instance.ResetTracker());
    }


    void OnSaveScreenshotPress()
    {
        isShare = true;
        ScreenshotManager.SaveScreenshot("groundmat", "groundmat", "jpeg", default(Rect));
        if (ui != null)
        {
            ui.alpha = 0;
        }
    }

    IEnumerator MoveTurnDown()
    {
        foreach (RectTransform item in btnRectTransform)
        {
            item.DOLocalMoveY(-300, 0.3f);
            yield return new WaitForSeconds(0.03f);
        }
    }


    IEnumerator MoveTurnUp()
    {
        for (int i = 0; i < btnRectTransform.Length; i++)
        {
            // Slot Y is 100·i − 150: button 0 goes to −150, 1 to −50, 2 to 50 and 3 to 150, each
            // over 0.3 s.
            btnRectTransform[i].DOLocalMoveY(100 * i - 150, 0.3f);
            yield return new WaitForSeconds(0.03f);
        }
    }

    IEnumerator MoveTurnDownSclae(Vector3 value, float time, float stayTime)
    {
        foreach (RectTransform item in btnRectTransform)
        {
            item.DOScale(value, time);
            yield return new WaitForSeconds(stayTime);
        }
    }

}
