/*
 * Tells whether the mouse or a screen position is over UI, returning true on any raycast hit. One
 * form checks every raycaster in the current EventSystem. The other checks only one canvas's
 * GraphicRaycaster. A single static instance is used.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.UI;

public class PointerOverUI
{
	private static PointerOverUI instance = new PointerOverUI();
	public static PointerOverUI Instance { get { return instance; } }

	public bool IsPointerOverUIObject()
	{
		PointerEventData eventDataCurPos = new PointerEventData(EventSystem.current);
		eventDataCurPos.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		List<RaycastResult> results = new List<RaycastResult>();
		EventSystem.current.RaycastAll(eventDataCurPos, results);
		return results.Count > 0;
	}
	
	/// <summary>
	/// The canvas must have a GraphicRaycaster component, because it is used with no null check.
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
}
