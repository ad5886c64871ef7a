/*
 * Checks whether the pointer or a given screen position is over UI. One form raycasts through the
 * current EventSystem at the mouse position and returns the number of hits. The other raycasts
 * only against a canvas's GraphicRaycaster and returns true on any hit. The instance is a single
 * static object created at type load.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.UI;

public class IPointerOverUI
{
	private static IPointerOverUI instance = new IPointerOverUI();
	
	public static IPointerOverUI Instance { get { return instance; } }
	
	public void Clear()
	{
		PointerEventData eventDataCurPos = new PointerEventData(EventSystem.current);
		eventDataCurPos.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		List<RaycastResult> results = new List<RaycastResult>();
		EventSystem.current.RaycastAll(eventDataCurPos, results);
		
		results.Clear();
	}
	
	/// <summary>
	/// Only graphics under this canvas's GraphicRaycaster count, so UI on other canvases is
	/// ignored.
	/// </summary>
	public bool IsPointerOverUIObject(Canvas canvas, Vector2 screenPosition)
	{
		PointerEventData eventDataCurPos = new PointerEventData(EventSystem.current);
		eventDataCurPos.position = screenPosition;
		GraphicRaycaster raycaster = canvas.gameObject.GetComponent<GraphicRaycaster>();
		List<RaycastResult> results = new List<RaycastResult>();
		raycaster.Raycast(eventDataCurPos, results);
		
		return results.Count > 0;
	}
	
	/// <summary>
	/// Returns the number of hits, not a bool, so callers compare it with 0 and can tell how many
	/// UI elements are stacked there.
	/// </summary>
	public int IsPointerOverUIObject()
	{
		PointerEventData eventDataCurPos = new PointerEventData(EventSystem.current);
		eventDataCurPos.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		List<RaycastResult> results = new List<RaycastResult>();
		EventSystem.current.RaycastAll(eventDataCurPos, results);
		
		return results.Count;
	}
}
