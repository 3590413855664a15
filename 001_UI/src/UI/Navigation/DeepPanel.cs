/*
 * Holds a deep panel's CanvasGroup and background image, letting callers swap the background
 * sprite and later restore the sprite assigned as the default.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Navigation
{
    public class DeepPanel : MonoBehaviour
    {
        public CanvasGroup m_canvasGroup;

        public Image m_backGround;

        public Sprite m_defaultBackgroundSprite;

        public void ResetToDefaultBackground()
        {
            m_backGround.sprite = m_defaultBackgroundSprite;
        }

        public void SetupBackground(Sprite sprite)
        {
            m_backGround.sprite = sprite;
        }
    }
}
