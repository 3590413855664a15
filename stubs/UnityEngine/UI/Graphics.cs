// Plain stand-in for the Unity engine written for this project: UI graphics hold what they would show (text, sprite, colour); nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        Color m_color = Color.white;
        Material m_material;

        public virtual Color color
        {
            get { return m_color; }
            set { m_color = value; }
        }

        public virtual Material material
        {
            // Null until set; Unity's Graphic falls back to its default material.
            get { return m_material; }
            set { m_material = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        string m_text = string.Empty;

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value ?? string.Empty; }
        }

        public override string ToString()
        {
            // Gives the text, where Unity's Text gives the object's name and type.
            return m_text;
        }
    }

    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple = 0,
            Sliced = 1,
            Tiled = 2,
            Filled = 3
        }

        float m_fillAmount = 1.0f;

        public Sprite sprite { get; set; }
        public Type type { get; set; }

        public float fillAmount
        {
            get { return m_fillAmount; }
            set { m_fillAmount = Mathf.Clamp01(value); }
        }
    }
}
