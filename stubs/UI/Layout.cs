// Stand-in for Unity's layout groups (LayoutGroup, GridLayoutGroup) and RectOffset: cell size, spacing, padding.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public partial class RectOffset
    {
        public int left;
        public int right;
        public int top;
        public int bottom;

        public RectOffset()
        {
        }

        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }
    }
}

namespace UnityEngine.UI
{
    public abstract partial class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();

        protected internal override void OnCloned(Object original)
        {
            base.OnCloned(original);
            // Gives the clone its own padding object, so changing one copy's padding leaves the
            // other copy's padding as it was.
            padding = new RectOffset(padding.left, padding.right, padding.top, padding.bottom);
        }
    }

    public partial class GridLayoutGroup : LayoutGroup
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Vector2 spacing { get; set; }
        public Axis startAxis { get; set; }
    }
}
