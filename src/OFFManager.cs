/*
 * Settings panel with three sliding toggle switches whose state mirrors static settings. Each move
 * method tweens its knob to the mirrored x position, swaps the background sprite and flips its
 * bool, so two calls return it to where it started. Initialize records each knob's starting x and
 * replays the move for settings already on. It therefore relies on each knob starting in its off
 * position with its bool false. Save writes the bools back, and Cancel re-toggles only the
 * switches that differ from the saved values.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
public class OFFManager : MonoBehaviour {
    public Image runTime_btn;
    public Image card_btn;
    public Image asdie_btn;
    public Image runTime_ba;
    public Image card_ba;
    public Image asdie_ba;

    public bool find_on = false;
    public bool yinying_on = false;
    public bool asdie_on = false;

    public Sprite ceng_on;
    public Sprite ceng_off;
    /// <summary>
    /// Duration in seconds of every knob tween.
    /// </summary>
    float moveTime = 0.3f;

    private float runTime_moveDistance;
    private float card_moveDistance;
    private float asdie_moveDistance;

    public static bool setting_isExtendedTracking = false;      //是否使用extend tracking
    public static bool setting_isOpenShadow = false;
    // Use this for initialization
    void Start () {
        Initialize();
    }

    void Initialize()
    {

        // The starting x is the travel target's mirror: a knob at x 40 moves to -40, and the
        // stored value flips so the next call goes back to 40.
        runTime_moveDistance = runTime_btn.rectTransform.anchoredPosition.x;
        card_moveDistance = card_btn.rectTransform.anchoredPosition.x;
        asdie_moveDistance = asdie_btn.rectTransform.anchoredPosition.x;
        if (setting_isExtendedTracking)
        {
            RunMove();
        }
        if (setting_isOpenShadow)
        {
            CardMove();
        }
        if (GlobalVal.OpenAsdie)
        {
            AsdieMove();
        }
    }

    public void RunMove()
    {
        runTime_btn.rectTransform.DOLocalMoveX(-runTime_moveDistance, moveTime);
        if (find_on)
        {
            // The sprite shows the state after the flip below, so a switch that was on gets the
            // off sprite.
            runTime_ba.sprite = ceng_off;
        }
        else
        {
            runTime_ba.sprite = ceng_on;
        }
        runTime_moveDistance = -runTime_moveDistance;
        find_on = !find_on;
    }

    public void CardMove()
    {
        card_btn.rectTransform.DOLocalMoveX(-card_moveDistance, moveTime);
        if (yinying_on)
        {
            card_ba.sprite = ceng_off;
        }
        else
        {
            card_ba.sprite = ceng_on;
        }
        card_moveDistance = -card_moveDistance;
        yinying_on = !yinying_on;
    }

    public void AsdieMove()
    {
        asdie_btn.rectTransform.DOLocalMoveX(-asdie_moveDistance, moveTime);
        if (asdie_on)
        {
            asdie_ba.sprite = ceng_off;
        }
        else
        {
            asdie_ba.sprite = ceng_on;
        }
        asdie_moveDistance = -asdie_moveDistance;
        asdie_on = !asdie_on;
    }

    public void Save()
    {
        if (yinying_on)
        {
            setting_isOpenShadow = true;
        }
        else
        {
            setting_isOpenShadow = false;
        }

        if (find_on)
        {
            setting_isExtendedTracking = true;
        }
        else
        {
            setting_isExtendedTracking = false;
        }
        GlobalVal.OpenAsdie = asdie_on;
    }
    public void Cancel()
    {
        // E.g. shadow saved off but toggled on: the values differ, so CardMove slides the knob
        // back and sets yinying_on false again.
        if(setting_isOpenShadow !=yinying_on)
        {
            CardMove();
        }
        if (setting_isExtendedTracking != find_on)
        {
            RunMove();
        }
        if (GlobalVal.OpenAsdie != asdie_on)
        {
            AsdieMove();
        }
        
    }
}
