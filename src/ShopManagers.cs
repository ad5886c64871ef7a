/*
 * Drives the shop screen's waiting and restore overlays with DOScale tweens. Start_Buy scales a
 * waiting image up and starts the attached Timers component with 60 seconds and Wait_buyResult as
 * its callback; Wait_buyResult ends the timer and shrinks the image to zero. ReBuy shows the
 * restore window with a localized term, requests a transaction restore and sets the restore-state
 * flag. BuyRsult later puts the result term into that window, and Show_Rsult hides it after 1.5
 * seconds. Start wires the return button to load the Homepage scene and publishes the static
 * instance.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using SIS;

public class ShopManagers : MonoBehaviour {
    public Button btnReturn;
    public Image waitPhoto;
    public Transform iapitemParent;
    public Text rebuy_text;
    public Image rebuy_Window;
    public static ShopManagers instance;
    public float wait_Time = 0.3f;
	// Use this for initialization
	private void Start () {

        btnReturn.onClick.AddListener(() => {
            ReturnHome();
        });

        instance = this;
	}
	
    
    public void Start_Buy()
    {
        this.GetComponent<Timers>().Start_Timer(60.0f, true, this.Wait_buyResult);
        waitPhoto.rectTransform.DOScale(new Vector2(1.0f, 1.0f), wait_Time);
    }

    public void Wait_buyResult()
    {
        this.GetComponent<Timers>().End_Timer();

        waitPhoto.rectTransform.DOScale(Vector2.zero, wait_Time);
    }

    public void ReturnHome()
    {
        Application.LoadLevel("Homepage");
    }
    
    public void Printer()
    {
        string value = string.Empty;
    }
    public void ReBuy()
    {
        rebuy_text.GetComponent<I2.Loc.Localize>().SetTerm("goumai_dengdai");
        rebuy_Window.rectTransform.DOScale(new Vector2(1.0f, 1.0f), wait_Time);
        IAPManager.RestoreTransactions();
        PgSingleton<RestoreStateMgr>.Instance.InRestoreState = true;
    }
    
    public void BuyRsult(string buyInformation)
    {
        // The text only changes while the window's Image component is enabled; the window's scale
        // is not checked.
        if (rebuy_Window.enabled == true)
        {
            rebuy_text.GetComponent<I2.Loc.Localize>().SetTerm(buyInformation);
            StartCoroutine(Show_Rsult());
        }
    }

    IEnumerator Show_Rsult()
    {
        yield return new WaitForSeconds(1.5f);
        rebuy_Window.rectTransform.DOScale(Vector2.zero, wait_Time);
    }
    
    public void Rushdata(int number)
    {
        for (int i = 0; i < iapitemParent.childCount; i++)
        {
            iapitemParent.GetChild(number).GetChild(0).FindChild("buyButton").gameObject.SetActive(false);
            iapitemParent.GetChild(number).GetChild(0).FindChild("dayinButton").gameObject.SetActive(true);
        }
    }
}
