/*
 * Adjusts the layout at start for unusual screen shapes. Wide screens get vertical grid spacing,
 * and on the taller iOS ratios the left and right UI groups are pushed 20 units inward in local X.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class UI_matchWideScreen : MonoBehaviour
{
    public const float kScreenEdgeOffset = 20f;

    public const float kHeightOffset = 10f;

    public Transform[] tfRightUI;

    public Transform[] tfLeftUI;

    public GridLayoutGroup grid;

    void Start()
    {
        if (grid != null && IsWideScreen())
        {
            grid.spacing = new Vector2(0, kHeightOffset);
        }
        if (IsIphoneX())
        {
            Vector3 vPos = Vector3.zero;
            foreach (Transform tf in tfLeftUI)
            {
                vPos = tf.localPosition;
                vPos.x += kScreenEdgeOffset;
                tf.localPosition = vPos;
            }
            foreach (Transform tf in tfRightUI)
            {
                vPos = tf.localPosition;
                vPos.x -= kScreenEdgeOffset;
                tf.localPosition = vPos;
            }
        }
    }

	public static bool IsWideScreen()
	{
		// For example, 2340×1080 gives about 2.17 and counts as wide, while 1920×1080 gives about
		// 1.78 and does not.
		return (float)Screen.width / (float)Screen.height > 1.9f;
	}

    public static bool IsIphoneX()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
             float scaleX = 2.1644444f;
             // Both ratios are checked, so the test holds in portrait and in landscape.
             return  (float)Screen.width / (float)Screen.height > scaleX || (float)Screen.height / (float)Screen.width > scaleX;
        }
        return false;
    }
}
