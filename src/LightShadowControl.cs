/*
 * Switches the attached light between soft shadows and none and shows or hides the shadow plane to
 * match, starting from OFFManager's saved setting.
 */
using UnityEngine;

public class LightShadowControl : MonoBehaviour {

	public GameObject shadowPlane;

	private Light CurLight;
	public bool openShadow = true;

	void Start ()
	{
		CurLight = transform.GetComponent<Light>();
		openShadow = OFFManager.setting_isOpenShadow;
		if (openShadow) {
			OpenShadow ();
		} else {
			CloseShadow ();
		}
	}

	public void OpenShadow (){
		// Without a Light on this object neither method changes anything.
		if (CurLight != null) {
			CurLight.shadows = LightShadows.Soft;
			openShadow = true;
			shadowPlane.SetActive(true);
		}
	}

	public void CloseShadow (){
		if (CurLight != null) {
			CurLight.shadows = LightShadows.None;
			openShadow = false;
			shadowPlane.SetActive(false);
		}
	}
}
