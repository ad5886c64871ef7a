/*
 * Turns finger gestures into changes on Main.Instance.CurrentAnimal, and Start subscribes to tap,
 * drag and pinch recognizers that must sit on this same GameObject. Taps forward a 3D raycast hit
 * to Main, drags spin the animal's MoveCtlBase child about its local Y axis, and pinches scale
 * that child within 0.5 to 1.5. The running scale is kept in currentScale. SetCurrentScale reloads
 * it from the current animal, otherwise the next pinch continues from the stored value.
 */
using UnityEngine;

public class MyFingerGestureCtr : MonoBehaviour
{
    public float dragSpeed = 0.5f;
    private float currentScale = 1;

    public static MyFingerGestureCtr Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        TapRecognizer recogizerTap = gameObject.GetComponent<TapRecognizer>();
        recogizerTap.OnGesture += OnTap;

        DragRecognizer recogizerDrag = gameObject.GetComponent<DragRecognizer>();
        recogizerDrag.OnGesture += OnDrag;

        PinchRecognizer recogizerPinch = gameObject.GetComponent<PinchRecognizer>();
        recogizerPinch.OnGesture += OnPinch;
    }

    void OnTap(TapGesture gesture)
    {
        if (AR_UI.Instance.IsUIClick)
        {
            return;
        }

        // This runs before the animal check, so a tap calls BtnShowVoice on a showing panel even
        // when no animal is current.
        if (VoicePanel.Instance.IsShow)
        {
            VoicePanel.Instance.BtnShowVoice();
        }
        MyAnimal animal = Main.Instance.CurrentAnimal;
        if (animal == null)
        {
            return;
        }

        ScreenRaycastData raycast = gesture.Raycast;
        if (raycast.Hit3D.transform != null)
        {
            Main.Instance.OnHit(gesture.Raycast.Hit3D);
        }
    }

    public void OnDrag(DragGesture gesture)
    {
        MyAnimal animal = Main.Instance.CurrentAnimal;
        if (animal == null)
        {
            return;
        }

        if (AR_UI.Instance.IsUIClick)
        {
            return;
        }

        if (gesture.Fingers.Count != 1)
        {
            return;
        }

        if (Main.Instance.CurrentAnimal.MoveControlBase.IsMoving)
        {
            return;
        }
        Vector2 deltaMove = gesture.DeltaMove;
        // A 10-pixel horizontal drag with dragSpeed 0.5 rotates the child by -5 degrees about its
        // own Y axis.
        animal.GetComponentInChildren<MoveCtlBase>().transform.Rotate(new Vector3(0, -(deltaMove.x) * dragSpeed, 0), Space.Self);
    }

    public void OnPinch(PinchGesture gesture)
    {
        MyAnimal animal = Main.Instance.CurrentAnimal;
        if (animal == null)
        {
            return;
        }

        if (AR_UI.Instance.IsUIClick)
        {
            return;
        }
        if (gesture.Fingers.Count != 2)
        {
            return;
        }
        float deltaMove = gesture.Delta;
        // Starting from 1.0, a pinch delta of 100 gives 1.2. A delta of 300 would give 1.6, which
        // the check below clamps to 1.5.
        currentScale += deltaMove * 0.002f;

        if (currentScale < 0.5f)
        {
            currentScale = 0.5f;
        }
        else if (currentScale > 1.5f)
        {
            currentScale = 1.5f;
        }

        animal.GetComponentInChildren<MoveCtlBase>().transform.localScale = new Vector3(currentScale, currentScale, currentScale);
        // The new scale is passed on to the controller after being applied, so OnScaleChange
        // receives the clamped value.
        Main.Instance.CurrentAnimal.MoveControlBase.OnScaleChange(currentScale);
    }

    public void SetCurrentScale()
    {
        currentScale = Main.Instance.CurrentAnimal.MoveControlBase.transform.localScale.x;
    }
}
