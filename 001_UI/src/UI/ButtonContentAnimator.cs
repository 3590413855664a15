/*
 * A Button subclass that moves its RectTransform children 9 units down while it is held, so the
 * content appears to sink with a sprite-swap press. Pointer down moves the children down. Leaving
 * the button while it is held moves them back up, and re-entering moves them down again. Pointer
 * up moves them back up only if they are still down. Children move only when the button is
 * interactable and its transition is SpriteSwap.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace UI
{

    public class ButtonContentAnimator : Button
    {
        /// <summary>
        /// True from pointer down on this button until pointer up. Enter and exit use it to tell a
        /// held pointer from a pointer that is only passing over.
        /// </summary>
        private bool m_bPressed;
        /// <summary>
        /// True while the children sit 9 units lower. Each downward move is paired with exactly one
        /// upward move, so the content returns to its rest position.
        /// </summary>
        private bool m_bInAnim;
        private AudioSource m_audio;

        protected override void Awake() {
            base.Awake();

            m_audio = gameObject.GetComponent<AudioSource>();
            if (m_audio == null)
            {
                m_audio = gameObject.AddComponent<AudioSource>();
            }
            m_audio.playOnAwake = false;
            m_audio.clip = LevelObjects.Factory.Instance.m_audioButton;
        }

        public override void OnPointerDown(PointerEventData eventData)
        {            
            m_bPressed = true;
            m_bInAnim = true;
            for (int i = 0; i < transform.childCount; ++i)
            {
                // The interactable check does not change from child to child, so a disabled button
                // moves none of its children.
                if (!interactable)
                    break;

                Transform child = transform.GetChild(i);

                RectTransform rectTransform = child as RectTransform;
                if (rectTransform != null && transition == Transition.SpriteSwap)
                {
                    rectTransform.localPosition += new Vector3(0, -9f, 0);
                }
            }

            base.OnPointerDown(eventData);
        }

        public override void OnPointerEnter(PointerEventData eventData) {
            // Re-entering with the pointer still held lowers the content again, but only if an
            // exit raised it first.
            if (m_bPressed && !m_bInAnim) {
                m_bInAnim = true;
                for (int i = 0; i < transform.childCount; ++i)
                {
                    if (!interactable)
                        break;

                    Transform child = transform.GetChild(i);

                    RectTransform rectTransform = child as RectTransform;
                    if (rectTransform != null && transition == Transition.SpriteSwap)
                    {
                        rectTransform.localPosition += new Vector3(0, -9f, 0);
                    }
                }
            }

            base.OnPointerEnter(eventData);
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            // Leaving while held raises the content and clears the flag. Re-entering can then
            // lower it again without a new press.
            if (m_bPressed && m_bInAnim)
            {
                m_bInAnim = false;
                for (int i = 0; i < transform.childCount; ++i)
                {
                    if (!interactable)
                        break;

                    Transform child = transform.GetChild(i);

                    RectTransform rectTransform = child as RectTransform;
                    if (rectTransform != null && transition == Transition.SpriteSwap)
                    {
                        rectTransform.localPosition += new Vector3(0, 9f, 0);
                    }
                }
            }

            base.OnPointerExit(eventData);
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            // The pressed flag is cleared first, so a later enter without a new press changes
            // nothing.
            m_bPressed = false;            
            if (m_bInAnim)
            {
                m_bInAnim = false;
                for (int i = 0; i < transform.childCount; ++i)
                {
                    if (!interactable)
                        break;

                    Transform child = transform.GetChild(i);

                    RectTransform rectTransform = child as RectTransform;
                    if (rectTransform != null && transition == Transition.SpriteSwap)
                    {
                        rectTransform.localPosition += new Vector3(0, 9f, 0);
                    }
                }
            }

            base.OnPointerUp(eventData);
        }
    }

}
