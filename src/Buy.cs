/*
 * Drives a language shop and settings screen: Start collects the child objects under three roots
 * into arrays indexed by language number, wires their buttons, and syncs them with GlobalVal's
 * bought and selected flags and with the locale from Homepage_UGUI. Picking a bought language
 * makes it current and re-labels the UI from GlobalVal.dicuitext; picking an unbought one
 * remembers its name and shows the buy panel, whose confirm path marks it bought and refreshes the
 * buttons. Language and sharing toggles are restored from PlayerPrefs in Start and written back
 * only in Close, just before the Homepage scene loads.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Buy : MonoBehaviour {

    //0:chose page 1:tobuy page 2:open page
    public GameObject[] panels;
    public GameObject buyedrootobj;
    public GameObject tobuyrootobj; 
    public GameObject tochoseobj;
    /// <summary>
    /// Filled from the children of buyedrootobj, tobuyrootobj and tochoseobj; ReflushBuyedBtn
    /// treats child i of each root as language i, so each root needs at least as many children as
    /// GlobalVal.langueDownloaded has entries.
    /// </summary>
    GameObject[] buyed_lang;
    GameObject[] all_lang;
    GameObject[] all_chose_lang;


    public Text toptext;
    public Text buyedtext;
    public Text notbuyedtext;
    public Text decidetext;
    public Text buyoktext;
    /// <summary>
    /// Enum name of the language picked in OnSelNotBuyedLang, kept until BuyingOK converts it back,
    /// so it must be set before BuyingOK runs.
    /// </summary>
    string langnametobuy;

    /// <summary>
    /// Language toggles in the fixed order English, Chinese, Spanish, Korean, as InitLan, SaveLan
    /// and SetLocalLan index them; their object names end in a number that ReflushBuyedBtn reads
    /// separately.
    /// </summary>
    public Toggle[] togList;
    public Toggle tog_share_en;
    public Toggle tog_share_zh;
    public Toggle tog_no;
    public Text txt_share_setting;
    public Text txt_setting;
    public Text disableTip;
    public Sprite disableSprite;
    public Image tog_img_en;
    public Image tog_img_zh;


    /// <summary>
    /// Device locale captured in Start before InitSetting reads it.
    /// </summary>
    Langue lan;
	void OnEnable () {
	
	}


    /// <summary>
    /// Unlocks and clears every toggle, then checks those whose PlayerPrefs flag equals 1; a
    /// missing key reads as 0, so languages never saved stay off.
    /// </summary>
    void InitLan()
    {
        foreach (Toggle t in togList)
        {
            t.interactable = true;
            t.isOn = false;
        }

        int lan_en = PlayerPrefs.GetInt("lan_en");
        int lan_zh = PlayerPrefs.GetInt("lan_zh");
        int lan_es = PlayerPrefs.GetInt("lan_es");
        int lan_ko = PlayerPrefs.GetInt("lan_ko");
        if (lan_en == 1)
        {
            togList[0].isOn = true;
        }
        if (lan_es == 1)
        {
            togList[2].isOn = true;
        }
        if (lan_zh == 1)
        {
            togList[1].isOn = true;
        }
        if (lan_ko == 1)
        {
            togList[3].isOn = true;
        }
    }

    /// <summary>
    /// Writes 1 or 0 for each of the four toggles, the inverse of InitLan, so the next Start
    /// restores the same checks.
    /// </summary>
    void SaveLan()
    {
        if (togList[0].isOn)
        {
            PlayerPrefs.SetInt("lan_en", 1);
        }
        else
        {
            PlayerPrefs.SetInt("lan_en", 0);
        }

        if (togList[1].isOn)
        {
            PlayerPrefs.SetInt("lan_zh", 1);
        }
        else
        {
            PlayerPrefs.SetInt("lan_zh", 0);
        }

        if (togList[2].isOn)
        {
            PlayerPrefs.SetInt("lan_es", 1);
        }
        else
        {
            PlayerPrefs.SetInt("lan_es", 0);
        }

        if (togList[3].isOn)
        {
            PlayerPrefs.SetInt("lan_ko", 1);
        }
        else
        {
            PlayerPrefs.SetInt("lan_ko", 0);
        }
    }

    /// <summary>
    /// Labels each toggle's Button0/Text child with the four language names written in the device
    /// language; a locale outside the four cases leaves the scene's labels unchanged.
    /// </summary>
    void SetLocalLan()
    {
        Langue currentLanguage = Homepage_UGUI.GetLocalLang();
        switch (currentLanguage)
        {
            case Langue.zh:
                togList[2].transform.Find("Button0/Text").GetComponent<Text>().text = "西班牙文";
                togList[0].transform.Find("Button0/Text").GetComponent<Text>().text = "英  文";
                togList[1].transform.Find("Button0/Text").GetComponent<Text>().text = "中  文";
                togList[3].transform.Find("Button0/Text").GetComponent<Text>().text = "韩  文";
                break;
            case Langue.en:
                togList[2].transform.Find("Button0/Text").GetComponent<Text>().text = "Spanish";
                togList[0].transform.Find("Button0/Text").GetComponent<Text>().text = "English";
                togList[1].transform.Find("Button0/Text").GetComponent<Text>().text = "Chinese";
                togList[3].transform.Find("Button0/Text").GetComponent<Text>().text = "Korean";
                break;
            case Langue.es:
                togList[2].transform.Find("Button0/Text").GetComponent<Text>().text = "Español";
                togList[0].transform.Find("Button0/Text").GetComponent<Text>().text = "Inglés";
                togList[1].transform.Find("Button0/Text").GetComponent<Text>().text = "El Chino";
                togList[3].transform.Find("Button0/Text").GetComponent<Text>().text = "Coreano";
                break;
            case Langue.ko:
                togList[2].transform.Find("Button0/Text").GetComponent<Text>().text = "스페인어";
                togList[0].transform.Find("Button0/Text").GetComponent<Text>().text = "영어";
                togList[1].transform.Find("Button0/Text").GetComponent<Text>().text = "중국어";
                togList[3].transform.Find("Button0/Text").GetComponent<Text>().text = "한국어";
                break;
        }
    }

	// Use this for initialization
	void Start () {
        // The arrays must be filled before InitAllLang wires and refreshes them.
        GetAllObjs(buyedrootobj, ref buyed_lang);
        GetAllObjs(tobuyrootobj, ref all_lang);
        GetAllObjs(tochoseobj, ref all_chose_lang);
        InitAllLang();
        SetLangUI();
        int index = -1;
        SetLocalLan();
        // InitLan runs after InitAllLang, so its PlayerPrefs values replace the checks
        // ReflushBuyedBtn set from GlobalVal.newlangueSelected.
        InitLan();
        lan = Homepage_UGUI.GetLocalLang();
        // Maps the locale to its togList slot, e.g. Spanish gives 2; any other value falls back to
        // slot 1, Chinese. That toggle is then forced on and locked so the device language cannot
        // be unchecked.
        switch (lan)
        {
            case Langue.zh:
                index = 1; break;
            case Langue.en:
                index = 0; break;
            case Langue.es:
                index = 2; break;
            case Langue.ko:
                index = 3; break;
            default:
                index = 1; break;
        }
        togList[index].isOn = true;
        togList[index].interactable = false;

        // InitSetting needs lan from above, and it runs before the listeners are added, so its
        // isOn changes do not trigger the coupling below.
        InitSetting();
        // Keeps the no-share toggle opposite to the share toggles: checking either share toggle
        // clears tog_no, and changing tog_no sets whichever share toggle is still interactable to
        // the inverse.
        tog_share_en.onValueChanged.AddListener(delegate(bool f)
        {
            tog_no.isOn = !f;
        });

        tog_share_zh.onValueChanged.AddListener(delegate(bool f)
        {
            tog_no.isOn = !f;
        });

        tog_no.onValueChanged.AddListener(delegate(bool f)
        {
            if (tog_share_en.interactable)
            {
                tog_share_en.isOn = !f;
            }
            else
            {
                tog_share_zh.isOn = !f;
            }
        });
	}

    /// <summary>
    /// Replaces the caller's array with the root's direct children in hierarchy order; a root with
    /// no children yields an empty array.
    /// </summary>
    void GetAllObjs(GameObject _rootobj,ref GameObject[] _desarr)
    {
        print(_rootobj.name+": "+_rootobj.transform.childCount);
        _desarr = new GameObject[_rootobj.transform.childCount];
        for (int i = 0; i < _rootobj.transform.childCount; i++)
        {
            _desarr[i] = _rootobj.transform.GetChild(i).gameObject;
        }
    }

    //初始化所有语言
    void InitAllLang()
    {
        //扫盲
        for (int i = 0; i < buyed_lang.Length; i++)
        {
            // btn is declared inside the loop body, so each lambda captures its own button and
            // every click reports the button that was pressed.
            Button btn = buyed_lang[i].GetComponent<Button>();
            btn.onClick.AddListener(() =>
            {
                OnSelBuyedLang(btn);
            });
        }

        //所有的语言
        for (int i = 0; i < all_lang.Length; i++)
        {
            Button btn = all_lang[i].GetComponent<Button>();
            btn.onClick.AddListener(()=>
            {
                OnSelNotBuyedLang(btn);
            });
        }

        

        //已购买语言数据同步
        ReflushBuyedBtn();
    }

    //已购按钮状态刷新
    void ReflushBuyedBtn()
    {
        // For each language i, shows its bought and chosen entries only if downloaded and always
        // shows its shop entry; a bought language's shop button is greyed and disabled so it
        // cannot be bought again, and nothing here re-enables it.
        for (int i = 0; i < GlobalVal.langueDownloaded.Length; i++)
        {
            buyed_lang[i].SetActive(GlobalVal.langueDownloaded[i]);
            all_lang[i].SetActive(true);
            all_chose_lang[i].SetActive(GlobalVal.langueDownloaded[i]);

            if (GlobalVal.langueDownloaded[i])
            {   
                //购买过了则switchbtn不可用
                Image img = all_lang[i].GetComponent<Image>();
                img.color = Color.gray;
                Button btn = all_lang[i].GetComponent<Button>();
                btn.enabled = false;
            }
        }

        //初始化用户选择发音列表
        for (int i = 0; i < togList.Length; i++)
        {
            // A toggle named Button3 gives index 3 into newlangueSelected, independent of its
            // position in togList; Int32.Parse throws if the suffix is not a number.
            int ind = System.Int32.Parse(togList[i].name.Substring("Button".Length));
            togList[i].isOn = GlobalVal.newlangueSelected[ind];
        }
    }

    //选择购买过的语言
    void OnSelBuyedLang(Button arg0)
    {
        // Reads the number after the Button prefix and casts it to Langue: a button named Button2
        // gives 2 and selects the language with value 2. A non-numeric suffix makes
        // Convert.ToInt32 throw.
        string name = arg0.name;
        int len = "Button".Length;
        string substr = name.Substring(len);
        int index = System.Convert.ToInt32(substr);
        print(index);
        Langue l = (Langue)index;
        string langname = System.Enum.GetName(typeof(Langue), l);
        print("sel lang: " + langname);

        SelectCurLang(l);


    }

    //选择没买过的语言，弹出购买面板
    void OnSelNotBuyedLang(Button arg0)
    {
        string name = arg0.name;
        int len = "Button".Length;
        string substr = name.Substring(len);
        print(substr);
        int index = System.Convert.ToInt32(substr);
        print(index);
        Langue l = (Langue)index;
        string langname = System.Enum.GetName(typeof(Langue), l);
        print("want to buy: " + langname);

        // Stored by enum name; BuyingOK turns it back into a Langue.
        langnametobuy = langname;
        ShowPanel(1);
    }

    //选择发音
    void OnChoseLang(Toggle arg0)
    {
        // Uses the same ButtonN naming rule and copies the toggle's checked state into
        // newlangueSelected at that index.
        string name = arg0.name;
        int len = "Button".Length;
        string substr = name.Substring(len);
        print(substr);
        int index = System.Convert.ToInt32(substr);
        print(index);

        GlobalVal.newlangueSelected[index] = arg0.isOn;
    }

    //计算用户选了几个语言
    int CountNewLanueSelected()
    {
        // Counts true entries, e.g. {true, false, true, false} gives 2; an empty array gives 0.
        int res = 0;
        for (int i = 0; i < GlobalVal.newlangueSelected.Length; i++)
        {
            if (GlobalVal.newlangueSelected[i])
            {
                res++;
            }
        }
        return res;
    }

    //显示哪个面板
    void ShowPanel(int _ind)
    {
        // An out-of-range index returns before anything is hidden, so the current panel stays
        // visible.
        if (_ind < 0 || _ind > panels.Length - 1)
        {
            return;
        }
        for (int i = 0; i < panels.Length; i++)
        {
            panels[i].SetActive(false);
        }
        panels[_ind].SetActive(true);
    }

    //开始购买
    public void Buying()
    {
        print("buying...");
        ShowPanel(2);
    }

    //取消购买
    public void CancelBuying()
    {
        ShowPanel(0);
    }

    //购买OK
    public void BuyingOK()
    {
        // The bought flag is set in memory and persisted through SetLangPrefs before the refresh,
        // so ReflushBuyedBtn sees the new state and greys that shop button.
        Langue l = EnumTool.StringtoEnum(langnametobuy);
        int ind = (int)l;
        GlobalVal.langueDownloaded[ind] = true;

        GlobalVal.SetLangPrefs(l, true);

        ShowPanel(0);
        ReflushBuyedBtn();
    }

    //关闭当前界面
    public void Close()
    {
        // Both saves happen before LoadLevel, since this screen's toggles are gone once the
        // Homepage scene replaces it.
        SaveLan();
        SaveSetting();
        print("close!");
        Application.LoadLevel("Homepage");
    }

    void InitSetting()
    {
        // A stored value of no means sharing is off: tog_no is checked and the other language's
        // share toggle is checked but locked with disableSprite. Any other value, including a
        // missing key, checks both share toggles and locks the same one; English is locked on
        // Chinese devices and Chinese otherwise.
        string setting = PlayerPrefs.GetString("setting");
        if (setting.Equals("no"))
        {
            tog_no.isOn = true;

            if (lan == Langue.zh)
            {
                tog_share_en.interactable = false;
                tog_img_en.sprite = disableSprite;
                tog_share_en.isOn = true;
            }
            else
            {
                tog_share_zh.isOn = true;
                tog_share_zh.interactable = false;
                tog_img_zh.sprite = disableSprite;
            }
        }
        else
        {
            if (lan.Equals(Langue.zh))
            {
                tog_share_zh.isOn = true;
                tog_share_en.isOn = true;
                tog_share_en.interactable = false;
                tog_img_en.sprite = disableSprite;
            }
            else
            {
                tog_share_en.isOn = true;
                tog_share_zh.isOn = true;
                tog_share_zh.interactable = false;
                tog_img_zh.sprite = disableSprite;
            }
        }
    }

    void SaveSetting()
    {
        // Deleting the key rather than storing another value sends InitSetting to its sharing-on
        // branch next time.
        if (tog_no.isOn)
        {
            PlayerPrefs.SetString("setting", "no");
        }
        else
        {
            PlayerPrefs.DeleteKey("setting");
        }
    }


    //设置发音
    void SaveChoseAudioLang()
    {
        // Gathers enum names of selected indices in ascending order, e.g. selections at 0 and 2
        // give the names of Langue 0 and 2, and passes them to GlobalVal.SetAudioLang; none
        // selected gives an empty array.
        List<string> alllang=new List<string>();
        for (int i = 0; i < GlobalVal.newlangueSelected.Length; i++)
        {
            if (GlobalVal.newlangueSelected[i])
            {
                Langue l = (Langue)i;
                string s = EnumTool.EnumtoString(l);
                alllang.Add(s);
            }
        }

        string[] ndarr = new string[alllang.Count];
        alllang.CopyTo(ndarr);

        GlobalVal.SetAudioLang(ndarr);
    }

    //设置当前语言
    void SelectCurLang(Langue _lang)
    {
        // Sets the global language first so SetLangUI reads it back.
        GlobalVal.SetCurLang(_lang);

        SetLangUI();

    }

    //根据选择的语言，设置ui的文本语言
    void SetLangUI()
    {

        // Reloads the text table on every call, then looks up each label by text id and the
        // current language's enum name; txt_setting reuses id 5, the same as toptext.
        GlobalVal.ReadXml();
        Langue l = GlobalVal.GetCurLang();
        string langname = System.Enum.GetName(typeof(Langue), l);
        print(langname);

        
        toptext.text = GlobalVal.dicuitext["5"][langname];
        buyedtext.text = GlobalVal.dicuitext["6"][langname];
        notbuyedtext.text = GlobalVal.dicuitext["7"][langname];
        decidetext.text = GlobalVal.dicuitext["9"][langname];
        buyoktext.text = GlobalVal.dicuitext["10"][langname];
        txt_share_setting.text = GlobalVal.dicuitext["26"][langname];
        txt_setting.text = GlobalVal.dicuitext["5"][langname];
        disableTip.text = GlobalVal.dicuitext["27"][langname];

    }
}
