// Stand-in for Unity's Canvas, CanvasGroup and GraphicRaycaster: the UI root, group fading, pointer hits.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public partial class Canvas : Behaviour
    {
    }

    public partial class CanvasGroup : Behaviour
    {
        private float m_Alpha = 1;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = Mathf.Clamp01(value); }
        }

        public bool interactable { get; set; } = true;

        public bool blocksRaycasts { get; set; } = true;
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public partial class GraphicRaycaster : BaseRaycaster
    {
        // Hits the host's object under the pointer when it belongs to this raycaster's canvas.
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            GameObject over = EventSystem.HostPointerOver;
            if (!EventSystem.IsHittable(over))
            {
                return;
            }
            Canvas canvas = over.GetComponentInParent<Canvas>();
            if (canvas == null || canvas.gameObject != gameObject)
            {
                return;
            }
            RaycastResult hit = new RaycastResult();
            hit.gameObject = over;
            hit.module = this;
            resultAppendList.Add(hit);
        }
    }
}
