/*
 * Splash screen that calls CamCheckPlugin's ChkWrite with null at start, then loads the Homepage
 * scene after showSecond seconds.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 启动页
/// </summary>
public class AD_show : MonoBehaviour
{
    public float showSecond = 4;

	void Start ()
    {
        Singleton<CamCheckPlugin>.Instance.ChkWrite(null);
        StartCoroutine(Next());
	}

    IEnumerator Next()
    {
        yield return new WaitForSeconds(showSecond);
        Application.LoadLevel("Homepage");
    }
}
