/*
 * Draws a full-screen background and two immediate-mode buttons laid out on a 2048×1536 design
 * grid and scaled to the camera's pixel rect. The language button and the L key both toggle en,
 * which picks the button's texture. The motion button broadcasts TriggerMotion to every card and
 * its children.
 */
using UnityEngine;

public class Manager : MonoBehaviour {

public bool en;

public Texture2D iso,change,english,motion;
public GameObject[] cards;
GUISkin skin;
// Use this for initialization
void Start () {
	Rect rect=GetComponent<Camera>().pixelRect;
	print ("Camera displays from "+rect.xMin+" to "+ rect.xMax+" pixel");
}

// Update is called once per frame
void Update () {
		if (Input.GetKeyDown (KeyCode.L))
			ChangeLanguage ();
}

public void ChangeLanguage()
	{
		en=!en;
	}

void OnGUI()
{
		Rect rect=GetComponent<Camera>().pixelRect;
		// Scale factors from the design grid: a 1024×768 rect gives 0.5, placing the language
		// button at (20.5, 79.5) with size 171×115.
		float resX = rect.width / 2048f;
		float resY = rect.height / 1536f;
		float width = rect.width;
		float height = rect.height;

		float btnLaungageX = 41f * resX;
		float btnLaungageY = 159f * resY;
		float btnLaungageW = 342f * resX;
		float btnLaungageH = 230f * resY;
		float btnMotionX = 1536f * resX;
		float btnMotionY = 1004f * resY;
		float btnMotionW = 444f * resX;
		float btnMotionH = 444f * resY;

	if (skin == null)
		skin = new GUISkin ();
	// The empty skin is built once and reused on every OnGUI pass.
	GUI.skin = skin;
	GUI.DrawTexture(new Rect(0,0,width,height), iso);
	if(GUI.Button(new Rect(btnLaungageX,btnLaungageY,btnLaungageW, btnLaungageH),en?change:english))
		ChangeLanguage();
		if (GUI.Button (new Rect (btnMotionX, btnMotionY, btnMotionW, btnMotionH), motion)) {
			foreach (var c in cards)
				c.BroadcastMessage ("TriggerMotion", null, SendMessageOptions.DontRequireReceiver);
		}
}
}
