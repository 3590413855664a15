// Plain stand-in for the Unity engine written for this project: layout and scroll components hold their settings; no layout is computed.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100.0f, 100.0f);
        public Vector2 spacing { get; set; }
    }

    public class LayoutElement : UIBehaviour
    {
        public float preferredWidth { get; set; } = -1.0f;
        public float preferredHeight { get; set; } = -1.0f;
        public float flexibleHeight { get; set; } = -1.0f;
    }

    /// <summary>
    /// Has no fit settings; Unity's carries horizontalFit and verticalFit.
    /// </summary>
    public class ContentSizeFitter : UIBehaviour
    {
    }

    public class CanvasScaler : UIBehaviour
    {
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
    }
}
