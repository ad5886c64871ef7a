/*
 * Triggers an action once a UI image has been pressed and held for more than 1.5 seconds, but only
 * on the object whose name matches the shared static Graph value gra. The static whichScence picks
 * the action: hiding all home-page cards or closing the child lock window.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Members are compared by name with GameObject names in Childsuo.Update, so a member and its
/// object must be spelled alike.
/// </summary>
public enum Graph
{
    mozi = 0,
    tu = 1,
    Triangle = 2,
    Circle = 3,
    Square = 4
}
[RequireComponent(typeof(Image))]
public class Childsuo : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
  public  static Graph gra;
    public static WhichScence whichScence;
    private bool holding = false;
    private float time = 0f; 

	// Update is called once per frame
	void Update () {
        if (holding && this.gameObject.name == gra.ToString())
        {
            if (time > 1.5f)
            {
                switch (whichScence)
                {
                    case WhichScence.Home:

                        GameObject.FindWithTag("homepageobj").GetComponent<Homepage_UGUI>().HideAllCards();
                        break;
                    case WhichScence.chirenLock:
                        WindowsController.Instance.CloseChiren();
                        break;
                }
                // Clearing holding makes the action fire once per press. time is reset only on
                // release, so the next press needs another full 1.5 seconds.
                holding = false;
            }
            else{
               time += Time.deltaTime;
            }
        }
	}

    public void OnPointerDown(PointerEventData eventData)
    {
        holding = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        holding = false;
         time = 0f;
    }
}
