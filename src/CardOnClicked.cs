/*
 * Shows the card's first child object for two seconds when clicked; clicks while it is still
 * showing are ignored.
 */
using UnityEngine;
using System.Collections;

public class CardOnClicked : MonoBehaviour {

	private GameObject animalobj;


	public void OnClicked()
	{
		Debug.Log("card clicked!");
		if(animalobj.activeSelf)
			return;
		animalobj.SetActive(true);
		StartCoroutine(DelayedHide());
	}

	private IEnumerator DelayedHide()
	{
		yield return new WaitForSeconds(2f);  
		animalobj.SetActive(false);
	}

	// Use this for initialization
	void Start () {
		animalobj = gameObject.transform.GetChild(0).gameObject;
	}

}
