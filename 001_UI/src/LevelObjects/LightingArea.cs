/*
 * Tints the scene's ambient ground colour while the main camera looks into a circular area. A
 * watcher coroutine checks once a second and starts a fade to m_color on entry or back to the
 * saved colour on exit. A running fade ends when it completes or when the area flips state.
 */
using UnityEngine;
using System.Collections;

namespace LevelObjects
{

    public class LightingArea : MonoBehaviour
    {
        public float m_fRadius;
        public Color m_color;
        public float m_fChangeTime;
        private bool m_bActive;
        private Color m_startColor;


        private void OnEnable()
        {
            // The colour at enable time is what gets restored when the camera leaves the area; an
            // area disabled while active keeps the colour it saved before.
            if (!m_bActive)
            {
                m_startColor = RenderSettings.ambientGroundColor;
            }
            StartCoroutine(CheckDist());
        }

        private void OnDisable()
        {

        }

        /// <summary>
        /// Starts from the colour at fade start and advances every 0.05 s over m_fChangeTime + 0.01
        /// seconds, which keeps a zero change time from dividing by zero. With a 1 s change time,
        /// progress is about 0.5 after half a second.
        /// </summary>
        private IEnumerator FillNewColor(Color c, bool bActive)
        {
            yield return null;
            float fStartTime = Time.time;
            Color start = RenderSettings.ambientGroundColor;
            while (true)
            {
                yield return new WaitForSeconds(0.05f);
                float fProgress = (Time.time - fStartTime) / (m_fChangeTime + 0.01f);
                RenderSettings.ambientGroundColor = Color.Lerp(start, c, fProgress > 1 ? 1 : fProgress);
                if (fProgress > 1)
                    break;
                // Leaving or re-entering mid-fade ends this fade, and the newer one continues from
                // the current colour.
                if (m_bActive != bActive)
                    break;
            }
        }

        /// <summary>
        /// Measures on the XZ plane from a point 25 units ahead of the main camera, so the area
        /// reacts to where the camera looks, not where it is.
        /// </summary>
        private IEnumerator CheckDist()
        {
            yield return null;
            while (true)
            {
                yield return new WaitForSeconds(1);
                Vector3 vCamPos = Camera.main.transform.position + Camera.main.transform.forward * 25;
                Vector3 vObjPos = transform.position;
                vCamPos.y = 0;
                vObjPos.y = 0;
                float fDist = Vector3.Distance(vCamPos, vObjPos);
                if (fDist < m_fRadius && m_bActive == false)
                {
                    m_bActive = true;
                    StartCoroutine(FillNewColor(m_color, m_bActive));
                }
                else if (fDist >= m_fRadius && m_bActive == true)
                {
                    m_bActive = false;
                    StartCoroutine(FillNewColor(m_startColor, m_bActive));
                }
            }
        }

        private void Update()
        {

        }
    }
}
