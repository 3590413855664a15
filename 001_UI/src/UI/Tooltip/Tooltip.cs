/*
 * Pop-up container that holds one content object built from a prefab and shows it for a set time
 * before fading it out. Callers build the content with FillTooltip and then call Show. Show makes
 * the group opaque and restarts WaitAndHide, which waits m_showTimeSeconds, fades over
 * m_hideTimeSeconds and then deactivates the object.
 */
using System.Collections;
using UI.Extensions;
using UnityEngine;

namespace UI.Tooltip
{
    public class Tooltip : MonoBehaviour
    {
        public CanvasGroup m_canvasGroup;
        public Transform m_contentContainer;
        public float m_showTimeSeconds = 5;
        public float m_hideTimeSeconds = 0.35f;

        /// <summary>
        /// SetupDefaults runs here and in Awake, so each activation starts transparent and not
        /// blocking raycasts until Show sets alpha to 1.
        /// </summary>
        private void OnEnable()
        {
            SetupDefaults();
        }

        private void OnDisable()
        {
        }

        void Awake()
        {
            SetupDefaults();
        }

        void SetupDefaults()
        {
            m_canvasGroup.blocksRaycasts = false;
            m_canvasGroup.alpha = 0;
        }
        /// <summary>
        /// Looks only at the container's first child; returns default(T) when there is no child or
        /// the child lacks T.
        /// </summary>
        public T GetContent<T>()
        {
            if (m_contentContainer.childCount > 0)
            {
                var content = m_contentContainer.GetChild(0).gameObject;
                var newComponent = content.GetComponent<T>();
                if (newComponent != null)
                {
                    return newComponent;
                }
            }

            return default(T);
        }
        public void FillTooltip(GameObject contentPrefab)
        {
            UpdateContent(contentPrefab);
        }

        /// <summary>
        /// With reload false, an existing first child that carries T is kept. Otherwise, or when
        /// there is no child, the content is rebuilt from the prefab. T is read from the content's
        /// root object only.
        /// </summary>
        public T FillTooltip<T>(GameObject contentPrefab, bool reload = true) where T : MonoBehaviour
        {
            GameObject content;
            if (reload || m_contentContainer.childCount == 0)
            {
                content = UpdateContent(contentPrefab);
            }
            else
            {
                content = m_contentContainer.GetChild(0).gameObject;
                var currentComponent = content.GetComponent<T>();
                if (currentComponent == null)
                {
                    content = UpdateContent(contentPrefab);
                }
            }

            return content.GetComponent<T>();
        }

        /// <summary>
        /// The object is activated first, because a coroutine cannot start on an inactive object;
        /// activation also runs OnEnable, which resets alpha to 0 just before Show sets it to 1.
        /// </summary>
        public static void Show(Tooltip tooltip)
        {
            tooltip.gameObject.SetActive(true);
            tooltip.Show();
        }

        public void Show()
        {
            m_canvasGroup.alpha = 1;
            // Restarting the coroutine gives each call the full m_showTimeSeconds again.
            StopAllCoroutines();
            StartCoroutine(WaitAndHide());
        }

        IEnumerator WaitAndHide()
        {
            yield return new WaitForSeconds(m_showTimeSeconds);
            var time = m_hideTimeSeconds;
            // time / m_hideTimeSeconds runs from 1 to 0, and SmoothStep maps it to alpha; with
            // 0.35 s and time 0.175, the ratio 0.5 gives alpha 0.5. Clamping stops time at 0,
            // which ends the loop, and a hide time of 0 skips the fade.
            while (time > 0)
            {
                m_canvasGroup.alpha = Mathf.SmoothStep(0, 1, time / m_hideTimeSeconds);
                time -= Time.smoothDeltaTime;
                time = Mathf.Clamp(time, 0, m_hideTimeSeconds);
                yield return null;
            }

            gameObject.SetActive(false);
        }

        /// <summary>
        /// New content is parented with worldPositionStays false, so it keeps its prefab's local
        /// layout inside the container.
        /// </summary>
        private GameObject UpdateContent(GameObject contentPrefab)
        {
            m_contentContainer.ClearContainer();
            var content = Instantiate(contentPrefab);
            content.transform.SetParent(m_contentContainer, false);
            return content;
        }
    }
}
