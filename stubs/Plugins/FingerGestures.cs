// Stand-in for FingerGestures: tap, drag and pinch recognizers raising OnGesture with the gestures the host's touches make.
using System.Collections.Generic;
using UnityEngine;

public partial class FingerGestures
{
    public partial class Finger
    {
        public int Index { get; internal set; }
    }

    public partial class FingerList : List<Finger>
    {
        internal static FingerList Of(int count)
        {
            var list = new FingerList();
            for (int i = 0; i < count; i++)
            {
                list.Add(new Finger { Index = i });
            }
            return list;
        }
    }

    // Host: a one-finger tap whose screen ray hit what the host built into hit (object and world point).
    public static int HostTap(RaycastHit hit)
    {
        return Raise<TapRecognizer, TapGesture>(new TapGesture
        {
            Fingers = FingerList.Of(1),
            Raycast = new ScreenRaycastData { Hit3D = hit }
        });
    }

    // Host: a one-finger drag that moved by delta pixels this step.
    public static int HostDrag(Vector2 delta)
    {
        return Raise<DragRecognizer, DragGesture>(new DragGesture
        {
            Fingers = FingerList.Of(1),
            DeltaMove = delta
        });
    }

    // Host: a two-finger pinch whose finger gap changed by delta pixels (positive spreads).
    public static int HostPinch(float delta)
    {
        return Raise<PinchRecognizer, PinchGesture>(new PinchGesture
        {
            Fingers = FingerList.Of(2),
            Delta = delta
        });
    }

    // Raised at once on every active, enabled recognizer of the kind; returns how many received it.
    static int Raise<TRecognizer, TGesture>(TGesture gesture)
        where TRecognizer : GestureRecognizerTS<TGesture>
        where TGesture : Gesture, new()
    {
        int count = 0;
        foreach (TRecognizer recognizer in Object.FindObjectsOfType<TRecognizer>())
        {
            if (recognizer.isActiveAndEnabled)
            {
                recognizer.Raise(gesture);
                count++;
            }
        }
        return count;
    }
}

public partial struct ScreenRaycastData
{
    public RaycastHit Hit3D;
}

public partial class Gesture
{
    public FingerGestures.FingerList Fingers { get; internal set; }

    public ScreenRaycastData Raycast { get; internal set; }

    public GestureRecognizer Recognizer { get; internal set; }
}

public partial class TapGesture : Gesture
{
}

public partial class DragGesture : Gesture
{
    public Vector2 DeltaMove { get; internal set; }
}

public partial class PinchGesture : Gesture
{
    public float Delta { get; internal set; }
}

public abstract partial class GestureRecognizer : MonoBehaviour
{
}

public abstract partial class GestureRecognizerTS<T> : GestureRecognizer where T : Gesture, new()
{
    public delegate void GestureEventHandler(T gesture);

    public event GestureEventHandler OnGesture;

    protected internal override void OnCloned(Object original)
    {
        base.OnCloned(original);
        OnGesture = null;
    }

    internal void Raise(T gesture)
    {
        gesture.Recognizer = this;
        if (OnGesture != null)
        {
            OnGesture(gesture);
        }
    }
}

public partial class TapRecognizer : GestureRecognizerTS<TapGesture>
{
}

public partial class DragRecognizer : GestureRecognizerTS<DragGesture>
{
}

public partial class PinchRecognizer : GestureRecognizerTS<PinchGesture>
{
}
