/*
 * Holds one serialized flag; its Start, Update and OnDrawGizmos do nothing.
 */
using UnityEngine;

namespace Utils
{
    public class GameCameraFromEditor : MonoBehaviour
    {
        public bool m_bEnable;

        void Start()
        {
        }

        void OnDrawGizmos()
        {
        }

        void Update()
        {
        }
    }
}
