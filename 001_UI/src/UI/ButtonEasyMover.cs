/*
 * Makes a button toggle a container between two anchored positions with a DOTween move. The first
 * click shifts the container by minus m_deltaMoving, the next click by plus, and so on. Clicks
 * during a running move are ignored, and the direction flips only when a move completes.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace UI
{

    public class ButtonEasyMover : MonoBehaviour
    {
        public Vector2 m_deltaMoving;
        public float m_movingTime = 0.77f;
        public Ease m_easing = Ease.Flash;
        public bool m_snapping;
        public RectTransform m_container;
        public Button m_button;

        private bool m_moving;
        private bool m_pushed;

        private void Awake()
        {
            m_pushed = true;
            // Clears any other listeners on the button, so it drives only this toggle.
            m_button.onClick.RemoveAllListeners();
            m_button.onClick.AddListener(() =>
                {
                    if (m_moving)
                    {
                        return;
                    }

                    m_moving = true;

                    // The target is relative to the current position. With a delta of (0,100) and
                    // the container at (0,0), the first click targets (0,-100) and the second
                    // returns it to (0,0).
                    var moving = m_pushed ? m_container.DOAnchorPos(m_container.anchoredPosition - m_deltaMoving, m_movingTime, m_snapping) : m_container.DOAnchorPos(m_container.anchoredPosition + m_deltaMoving, m_movingTime, m_snapping);
                    moving.SetEase(m_easing);
                    moving.OnComplete(() =>
                        {
                            m_moving = false;
                            m_pushed = !m_pushed;
                        });
                });
        }

    }

}
