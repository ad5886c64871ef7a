/*
 * Lets the user drop a dragged image onto this slot to swap two images and to swap which scene the
 * Start and voice buttons open. The static dragFlag records which way round the buttons are.
 * OnEnable wires the buttons from it, and each accepted drop rewires them for the flipped value
 * before flipping it, so the wiring survives a disable and re-enable. Hovering highlights the
 * container only while an image is being dragged.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class DropMe : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler {

    public Image containerImage;
    public Image receivingImage;
    public Image originlImage;
    private Color normalColor;
    public Color highlightColor;
	public Button btn_Start;
	public Button btn_voice;
	public Homepage_UGUI home_ugui;
	/// <summary>
	/// Static, so every DropMe and every later enable share one value; false means Start opens the
	/// card scene and voice the speech scene.
	/// </summary>
	public static bool dragFlag;
	public Sprite temp1,temp2;

	/// <summary>
	/// Listeners are cleared first, so each enable wires one handler per button.
	/// </summary>
	public void OnEnable()
	{
		btn_Start.onClick.RemoveAllListeners ();
		btn_voice.onClick.RemoveAllListeners ();
		if (dragFlag)
		{
			btn_Start.onClick.AddListener(home_ugui.ChangeLoaderS);
			btn_voice.onClick.AddListener(home_ugui.ChangeLoaderC);
		}
		else
		{
			btn_Start.onClick.AddListener(home_ugui.ChangeLoaderC);
			btn_voice.onClick.AddListener(home_ugui.ChangeLoaderS);
		}

		if(containerImage != null)
		{
		    normalColor = containerImage.color;
		}
	}

	public void OnDrop(PointerEventData data)
	{
		if(GetDropSprite(data) == null)
		{
			return;
		}
		SwapButtons(data);
		// Flipped after SwapButtons, which therefore reads the state before the drop and wires the
		// buttons for the state after it.
		dragFlag = !dragFlag;
	}

	private void SwapButtons(PointerEventData data)
	{
		btn_Start.onClick.RemoveAllListeners ();
		btn_voice.onClick.RemoveAllListeners ();

		// Clears the highlight set by OnPointerEnter.
		this.containerImage.color = normalColor;
		if(receivingImage == null)
		{
			return;
		}
		Sprite dropSprite = GetDropSprite(data);
		
		if(dropSprite != null)
		{
			// Swaps the sprites of the two images; the dragged sprite itself is only checked for
			// null.
			Sprite temp = originlImage.sprite;
			originlImage.sprite = receivingImage.sprite;
			receivingImage.sprite = temp;
		}
		if (dragFlag)
		{
			btn_Start.onClick.AddListener(home_ugui.ChangeLoaderC);
			btn_voice.onClick.AddListener(home_ugui.ChangeLoaderS);
		}
		else
		{
			btn_Start.onClick.AddListener(home_ugui.ChangeLoaderS);
			btn_voice.onClick.AddListener(home_ugui.ChangeLoaderC);
		}
	}

	public void OnPointerEnter(PointerEventData data)
	{
		if(containerImage == null)
		{
			return;
		}

		Sprite dropSprite = GetDropSprite(data);
		if(dropSprite != null)
		{
			this.containerImage.color = highlightColor;
		}
	}

	public void OnPointerExit(PointerEventData data)
	{
		if(containerImage == null)
		{
			return;
		}

		this.containerImage.color = normalColor;
	}

	private Sprite GetDropSprite(PointerEventData data)
	{
		// Null when nothing is dragged or the dragged object has no Image; hover and drop both use
		// this to ignore such pointers.
		var originalObj = data.pointerDrag;
		if(originalObj == null)
		{
			return null;
		}

		var  ui = originalObj.GetComponent<Image>();
		if(ui == null)
		{
			return null;
		}

		return ui.sprite;
	}
}
