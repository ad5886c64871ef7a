// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUISkin, Event): a button is pressed when the host presses its label.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class GUI
    {
        private static readonly List<string> s_Pressed = new List<string>();

        static GUI()
        {
            Engine.EndOfFrame += () => s_Pressed.Clear();
            Engine.Resetting += () =>
            {
                s_Pressed.Clear();
                skin = null;
            };
        }

        public static GUISkin skin { get; set; }

        // Host: the button with this label (a texture button: the texture's name) is pressed in
        // the next OnGUI pass; the first such button of that pass takes the press.
        public static void HostPress(string label)
        {
            s_Pressed.Add(label);
        }

        internal static bool TakePress(string label)
        {
            return label != null && s_Pressed.Remove(label);
        }

        public static void DrawTexture(Rect position, Texture image)
        {
        }

        public static bool Button(Rect position, Texture image)
        {
            return TakePress(image != null ? image.name : null);
        }
    }

    public partial class GUILayout
    {
        public static bool Button(string text)
        {
            return GUI.TakePress(text);
        }
    }

    public partial class GUISkin : Object
    {
    }

    // The GUI event of this frame, made from the host's mouse: a press, a release, or a repaint.
    public partial class Event
    {
        public static Event current
        {
            get
            {
                Event e = new Event();
                e.type = Input.GetMouseButtonDown(0) ? EventType.MouseDown
                    : Input.GetMouseButtonUp(0) ? EventType.MouseUp
                    : EventType.Repaint;
                e.mousePosition = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
                return e;
            }
        }

        public EventType type { get; set; }

        // GUI coordinates: y grows downwards from the top of the screen.
        public Vector2 mousePosition { get; set; }
    }

    public enum EventType
    {
        MouseDown = 0,
        MouseUp = 1,
        Repaint = 7
    }
}
