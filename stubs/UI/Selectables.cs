// Stand-in for Unity's UI controls (Selectable, Button, Toggle, Scrollbar): state and events the host drives.
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public partial struct ColorBlock
    {
        public Color normalColor;
        public Color highlightedColor;
        public Color pressedColor;
        public Color disabledColor;
        public float colorMultiplier;
        public float fadeDuration;

        public static ColorBlock defaultColorBlock
        {
            get
            {
                ColorBlock c = new ColorBlock();
                c.normalColor = new Color32(255, 255, 255, 255);
                c.highlightedColor = new Color32(245, 245, 245, 255);
                c.pressedColor = new Color32(200, 200, 200, 255);
                c.disabledColor = new Color32(200, 200, 200, 128);
                c.colorMultiplier = 1;
                c.fadeDuration = 0.1f;
                return c;
            }
        }
    }

    public partial class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;

        // Its own flag and every enabled CanvasGroup above it must allow interaction.
        public virtual bool IsInteractable()
        {
            if (!interactable)
            {
                return false;
            }
            // Every ancestor's groups are checked. Unlike Unity, the walk does not stop at a
            // CanvasGroup set to ignore parent groups, so a non-interactable group above that one
            // still blocks this control.
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.interactable)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }

    public partial class Button : Selectable
    {
        public partial class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        protected internal override void OnCloned(Object original)
        {
            base.OnCloned(original);
            ButtonClickedEvent copy = new ButtonClickedEvent();
            onClick.CopyListenersTo(copy);
            onClick = copy;
        }
    }

    public partial class Toggle : Selectable
    {
        public partial class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();

        private bool m_IsOn;

        // Setting a new value raises onValueChanged with it.
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                {
                    return;
                }
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        protected internal override void OnCloned(Object original)
        {
            base.OnCloned(original);
            ToggleEvent copy = new ToggleEvent();
            onValueChanged.CopyListenersTo(copy);
            onValueChanged = copy;
        }
    }

    public partial class Scrollbar : Selectable
    {
        private float m_Size = 0.2f;

        public float size
        {
            get { return m_Size; }
            set { m_Size = Mathf.Clamp01(value); }
        }
    }
}
