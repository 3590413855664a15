/*
 * Renders the attached camera for a single frame about every 0.2 seconds by switching it on and
 * off in an endless coroutine.
 */
using System.Collections;
using UnityEngine;

namespace UI
{
    public class RadarCamera : MonoBehaviour
    {
        void Start()
        {
            StartCoroutine(RenderDelay());
        }

        IEnumerator RenderDelay()
        {
            var c = GetComponent<Camera>();
            while (true)
            {
                yield return new WaitForSeconds(0.2f);
                c.enabled = true;
                yield return null;
                c.enabled = false;
            }
        }
    }
}
