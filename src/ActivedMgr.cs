/*
 * Singleton component that instantiates the dialog prefab under the UI root, centres it, sets its
 * Dialog component's mode, then initialises it.
 */
using UnityEngine;

//尚未激活ar.activate，显示激活对话框
public class ActivedMgr : MonoBehaviour
{
	public static ActivedMgr Instance{get;private set;}

	public GameObject uiroot;
	public GameObject dialog_prefab;

	public bool bdialog_shown;
	void Awake ()
	{ 
		Instance = this;
	}
	
	public void ShowActivateDialog()
	{
		// Once set, repeat calls return early until something else clears this public flag.
		if(bdialog_shown)
		{
			return;
		}
		bdialog_shown = true;
		GameObject go = GameObject.Instantiate(this.dialog_prefab) as GameObject;
		go.transform.parent = uiroot.transform;
		go.transform.localPosition = Vector3.zero;
        Dialog dialogScript = go.GetComponent<Dialog>();
        dialogScript.mode = Mode.fromar;
        dialogScript.Init();
    }
}
