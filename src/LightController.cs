/*
 * Each frame, places this object at the camera's x and z while keeping its own height, and copies
 * the camera's rotation with 45 degrees added to the yaw.
 */
using UnityEngine;

public class LightController : MonoBehaviour {
	public GameObject mCam;
	// Update is called once per frame
	void Update () {
		gameObject.transform.position=new Vector3(mCam.transform.position.x,gameObject.transform.position.y,mCam.transform.position.z);
		gameObject.transform.eulerAngles=new Vector3(mCam.transform.eulerAngles.x,mCam.transform.eulerAngles.y+45,mCam.transform.eulerAngles.z);  
	}

}
