/*
 * Confirmation dialog that either moves on to the LoadQR scene or closes itself, acting
 * differently when opened from the home page or from the AR view as given by mode. The creator
 * sets mode and then calls Init, which wires the two buttons, fills the texts from
 * GlobalVal.dicuitext for the I2 Localization current language and, from home, calls
 * DoCollider(true) on the Homepage_UGUI; cancelling reverses that and destroys the dialog. Start
 * wires a separate button that opens a web page and places it per device locale.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using I2.Loc;
using System.Text;

public class Dialog : MonoBehaviour {

    public Button btn_ok;
    public Button btn_cancel;
    public Text txt_title;
    public Text txt_ok;
    public Text txt_cancel;
    public Button btn_URL;

    Homepage_UGUI home;
    public Mode mode;

    static UnityEngine.Events.UnityAction fx;

    void Start()
    {
        btn_URL.onClick.AddListener(() =>
        {
            Application.OpenURL("http://www.obnotra.com/");
        });

        Langue currentLanguage = Homepage_UGUI.GetLocalLang();
        switch (currentLanguage)
        {
            case Langue.zh:
                btn_URL.GetComponent<RectTransform>().anchoredPosition = new Vector2(208.0f, 97.0f);
                break;
            case Langue.en:
                btn_URL.GetComponent<RectTransform>().anchoredPosition = new Vector2(105.0f, 85.0f);
                break;
            case Langue.es:
                btn_URL.GetComponent<RectTransform>().anchoredPosition = new Vector2(123.0f, 80.0f);
                break;
            case Langue.ko:
                btn_URL.GetComponent<RectTransform>().anchoredPosition = new Vector2(-217.0f, 115.0f);
                break;
        }
    }

    void GoToCheckQC()
    {
        if (mode == Mode.fromar)
        {
            ActivedMgr.Instance.bdialog_shown = false;
        }
        GlobalVal.mode = mode;
        StartCoroutine(GotoCheckQC2());
    }

    /// <summary>
    /// Waits one frame so the scene load starts after the click handler has returned.
    /// </summary>
    IEnumerator GotoCheckQC2()
    {
        yield return null;
        Application.LoadLevel("LoadQR");
    }

    /// <summary>
    /// home is assigned only by Init in fromhome mode, so Init must run first; Destroy takes effect
    /// at frame end, so the DoCollider call after it still runs.
    /// </summary>
    void CancelCheckQC()
    {
        if(mode==Mode.fromar)
        {
            ActivedMgr.Instance.bdialog_shown = false;
        }
        gameObject.SetActive(false);
        Destroy(gameObject);
        if (mode == Mode.fromhome)
        {
            home.DoCollider(false);
        }
        else if(mode==Mode.fromar)
        {
            
        }
    }


    /// <summary>
    /// Reads mode, so mode must be set before this call; each call adds the listeners again.
    /// </summary>
    public void Init()
    {
        btn_ok.onClick.AddListener(GoToCheckQC);
        btn_cancel.onClick.AddListener(CancelCheckQC);

        SetUI();

        if (mode == Mode.fromhome)
        {
            home = GameObject.FindGameObjectWithTag("homepageobj").GetComponent<Homepage_UGUI>();
            home.DoCollider(true);
        }
        else if (mode == Mode.fromar)
        {
        }
    }

    //根据语言设置文本
    void SetUI()
    {
        string curlang = LocalizationManager.CurrentLanguage;

        string path = GlobalVal.dicuitext["23"][curlang];
        StringBuilder stb = new StringBuilder(path);
        string url = "www.obnotra.com";
        int index = path.IndexOf(url);
        int urllen = url.Length;
        // The closing tags go in first, after the site text, so the start index stays valid for
        // the opening tags; the text must contain the site text, since IndexOf returns -1
        // otherwise and Insert throws.
        stb.Insert(index + urllen, "</i></color>");
        stb.Insert(index, "<color=#0000ffff><i>");

        txt_title.text = stb.ToString();
        txt_ok.text = GlobalVal.dicuitext["24"][curlang];
        txt_cancel.text = GlobalVal.dicuitext["25"][curlang];
    }
}
