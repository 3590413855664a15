/*
 * One collapsible section of an accordion. Opening animates the preferred height of the content's
 * LayoutElement to the controller's leftover height and rotates an optional arrow by 180 degrees.
 * Closing animates both back to zero. m_opened and m_moving keep animations from starting while
 * one is running, and m_moving is cleared only when the height tween completes. The element is
 * triggered by its button, or by edits to its input field when no button is set, through the
 * action the controller supplies. Controller must be assigned before the first open.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UI
{
    namespace Controls
    {
        public class HarmonyElement : MonoBehaviour
        {
            public Button m_button;
            public InputField m_inputField;
            public RectTransform m_arrowIndicator;

            public RectTransform m_contentContainer;
            public RectTransform RootContainer {
                get;
                set;
            }

            public HarmonyController Controller {
                get;
                set;
            }

            public float m_animationTime = 0.77f;
            public Ease m_easeType = Ease.InOutBack;
            public UnityAction onElementOpened;

            public UnityEngine.UI.LayoutElement LayoutElement {
                get { return m_layoutElement; }
            }

            private bool m_opened;
            private bool m_moving;

            /// <summary>
            /// Taken from m_contentContainer in Awake, so the content container must carry a
            /// LayoutElement.
            /// </summary>
            private LayoutElement m_layoutElement;

            private HarmonyController m_harmonyController;

            void Awake()
            {
                m_layoutElement = m_contentContainer.GetComponent<LayoutElement>();
            }

            public void SetClickAction(UnityAction action)
            {
                if (m_button != null)
                {
                    m_button.onClick.RemoveAllListeners();
                    // The controller's action runs first. If the element was already open and at
                    // rest, Open returned early, so the check below closes it and clicking an open
                    // section collapses it.
                    m_button.onClick.AddListener(() =>
                        {
                            action();

                            if (m_button != null)
                            {
                                if (m_opened && !m_moving)
                                {
                                    Close();
                                }
                            }
                        });
                }
                else
                {
                    m_inputField.onValueChanged.RemoveAllListeners();
                    // With no button, every change of the input's value runs the action, so typing
                    // opens this element and closes the others.
                    m_inputField.onValueChanged.AddListener((value) =>
                        {
                            action();
                        });
                }
            }

            public void Open()
            {
                // Ignored while already open or mid-animation. onElementOpened fires right away,
                // before the height tween has finished.
                if (m_opened || m_moving)
                {
                    return;
                }

                m_moving = true;
                AnimateArrowIndicator(true);
                StartCoroutine(AnimateContainer(true));

                if (onElementOpened != null)
                {
                    onElementOpened();
                }
            }
            public void Close()
            {
                // A closed element at rest is left alone. An element that is moving is still sent
                // toward zero.
                if (!m_opened && !m_moving)
                {
                    return;
                }

                m_moving = true;
                AnimateArrowIndicator(false);
                StartCoroutine(AnimateContainer(false));
            }

            private void AnimateArrowIndicator(bool open)
            {
                if (m_arrowIndicator == null)
                {
                    return;
                }

                var rotation = m_arrowIndicator.transform.DOLocalRotate(open ? new Vector3(0, 0, 180) : Vector3.zero,
                                   m_animationTime, RotateMode.Fast);
                rotation.SetEase(m_easeType);
            }

            private IEnumerator AnimateContainer(bool open)
            {
                // The target height is read first, then the coroutine waits one frame before
                // starting the tween. With a leftover height of 150, the content grows to 150 and
                // keeps its preferred width.
                float resultHeight = open ? Controller.PreferendContentHeight : 0;
                yield return null;
                Vector2 preferedSize = new Vector2(m_layoutElement.preferredWidth, resultHeight);

                var animation = m_layoutElement.DOPreferredSize(preferedSize, m_animationTime);
                animation.SetEase(m_easeType).OnComplete(() =>
                    {
                        // The open state changes only here, after the tween, so Open and Close see
                        // the old state until then.
                        m_opened = open;
                        m_moving = false;
                    });
            }
        }
    }

}
