/*
 * Spins the object at constant per-axis speeds in degrees per second, updating its rotation every
 * 0.02 seconds.
 */
using UnityEngine;

namespace Utils
{
    public class ConstRotation : MonoBehaviour
    {
        public float xangle;
        public float yangle;
        public float zangle;

        private Vector3 vEl;
        private Vector3 vAngl;
        private float fOldTime;

        Renderer renderer;

        void Start()
        {
            renderer = this.GetComponent<Renderer>();

            fOldTime = Time.time;

            vEl = transform.localRotation.eulerAngles;

            vAngl = new Vector3(xangle, yangle, zangle);

            InvokeRepeating("UpdateRotation", 0.02f, 0.02f);
        }

        void UpdateRotation()
        {
            if (renderer != null && !renderer.isVisible)
            {
                return;
            }

            // The angle comes from elapsed time rather than from steps, so a hidden object jumps
            // to its current angle when it becomes visible again; a yangle of 90 gives 180 degrees
            // after 2 s.
            transform.localRotation = Quaternion.Euler(vEl + vAngl*(Time.time - fOldTime));
        }
    }
}
