/*
 * Coordinates an accordion of HarmonyElement items. Awake gives each element the shared container
 * and this controller, and makes its click close every other element and open the clicked one.
 * Start waits, one frame at a time, until the elements in the container report a nonzero total
 * height. It then stores the container height left over, which elements use as their open height.
 * onElementOpened passes on an element's opening together with that element's index in m_elements.
 */
using System.Collections;
using UI.Extensions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UI
{
    namespace Controls
    {
        public class HarmonyController : MonoBehaviour
        {
            public HarmonyElement[] m_elements;
            public RectTransform m_container;

            private float m_preferendHeight;

            public float PreferendContentHeight {
                get { return m_preferendHeight; }
            }

            public UnityAction<int> onElementOpened;

            void Awake()
            {
                for (int i = 0; i < m_elements.Length; ++i)
                {
                    HarmonyElement currentElement = m_elements[i];
                    currentElement.RootContainer = m_container;
                    currentElement.Controller = this;

                    // The index is copied on each iteration so every lambda reports its own
                    // element. onElementOpened must be assigned before any element opens, because
                    // it is called without a null check.
                    var index = i;
                    currentElement.onElementOpened = () =>
                    {
                        onElementOpened(index);
                    };

                    currentElement.SetClickAction(() =>
                        {
                            foreach (var element in m_elements)
                            {
                                if (element == currentElement)
                                    continue;

                                element.Close();
                            }

                            currentElement.Open();
                        });
                }
            }

            IEnumerator Start()
            {
                float elementsTotalHeight;
                while (true)
                {
                    elementsTotalHeight = 0f;
                    // Layout heights can still be zero in the first frames, so the sum is retried
                    // every frame until it is positive.
                    m_container.SafeForEach<HarmonyElement>((element) =>
                        {
                            Debug.Log(element.GetComponent<RectTransform>().rect);
                            elementsTotalHeight += element.GetComponent<RectTransform>().rect.height;
                        });

                    if (elementsTotalHeight > 0f)
                    {
                        // For example, a 600-high container with elements totaling 450 leaves 150
                        // as the open height.
                        m_preferendHeight = m_container.rect.height - elementsTotalHeight;
                        break;
                    }

                    yield return null;
                }
            }
        }
    }

}
