/*
 * Each time the menu is enabled, moves the print button onto the IAP button's spot and the
 * language button onto languagePos, then hides both the IAP and print buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class MainUI : MonoBehaviour
{
    [SerializeField]
    private Button btnSettingIOS;
    [SerializeField]
    private Button btnSettingAndroid;
    [SerializeField]
    private Button btnIAPIOS;
    [SerializeField]
    private Button btnPrintIOS;

    [SerializeField]
    private Button languagePos;
    [SerializeField]
    private Button btnLanguage;


    void OnEnable()
    {
        btnPrintIOS.transform.position = btnIAPIOS.transform.position;

        btnLanguage.transform.position = languagePos.transform.position;

        btnIAPIOS.gameObject.SetActive(false);

        btnPrintIOS.gameObject.SetActive(false);

    }

}
