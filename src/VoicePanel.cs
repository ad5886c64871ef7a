/*
 * Holds the chosen voice language and slides the language picker up and down. Start takes the
 * initial language from the localization manager's current language and maps zh_TW to zh. In the
 * vehicles scene it falls back to en unless the language is zh, en or ko. A selection then replays
 * the current animal's audio in the new language.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class VoicePanel : MonoBehaviour
{
    public static VoicePanel Instance { get; private set; }


    [SerializeField]
    private Sprite[] sprCountry;

    [SerializeField]
    private Button btnShowVoice;

    public VoiceLanguage CurrentVoiceLanguage
    {
        get;
        private set;
    }

    public bool IsShow { get; private set; }

    float startPostion;

    void Awake()
    {
        Instance = this;
    }
    // Use this for initialization
    void Start()
    {
        startPostion = transform.localPosition.y;

        print(" [voicePanel]----- " + I2.Loc.LocalizationManager.CurrentLanguage);

        // Enum.Parse ignores case but throws if the name is not a VoiceLanguage member.
        CurrentVoiceLanguage = (VoiceLanguage)System.Enum.Parse(typeof(VoiceLanguage),
                                                                 I2.Loc.LocalizationManager.CurrentLanguage, true);

        if (CurrentVoiceLanguage== VoiceLanguage.zh_TW)
        {
            CurrentVoiceLanguage= VoiceLanguage.zh;
        }

        if (Main.sceneType == SceneType.vehicles && CurrentVoiceLanguage != VoiceLanguage.zh 
            && CurrentVoiceLanguage != VoiceLanguage.en && CurrentVoiceLanguage != VoiceLanguage.ko)
        {
            CurrentVoiceLanguage = VoiceLanguage.en;
        }
    }

    public void BtnShowVoice()
    {
        IsShow = !IsShow;
        if (IsShow)
        {
            ShowPanel();
        }
        else
        {
            ClosePanel();
        }
    }

    public void BtnVoiceSelect(int index)
    {
        ClosePanel();
        // The cast does not check range, so each button's index must match the enum's underlying
        // values.
        CurrentVoiceLanguage = (VoiceLanguage)index;

        if (Main.Instance.CurrentAnimal != null)
        {
            Main.Instance.CurrentAnimal.PlayAudio4Lang();
            Main.Instance.CurrentAnimal.SetSoundIntroduceDelay();
        }
    }

    void ShowPanel()
    {
        IsShow = true;

        float targetY = 0;

        if (Main.sceneType == SceneType.vehicles)
        {
            targetY = 330;
        }
        else
        {
            targetY = 585;
        }

        // The offset is measured from the Y saved in Start: 330 in the vehicles scene and 585
        // elsewhere, over 0.5 s.
        transform.DOLocalMoveY(startPostion + targetY, 0.5f);
    }
    void ClosePanel()
    {
        IsShow = false;
        transform.DOLocalMoveY(startPostion, 0.5f);
    }
}
