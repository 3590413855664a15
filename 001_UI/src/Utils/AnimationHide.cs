/*
 * Blinks the content object, switching it on or off every m_fTime seconds after a first wait of
 * the same length.
 */
using UnityEngine;

namespace Utils
{
    public class AnimationHide : MonoBehaviour
    {
        public float m_fTime;

        public Transform m_content;

        private void Start()
        {
            InvokeRepeating("AnimateHide", m_fTime, m_fTime);
        }

        private void AnimateHide()
        {
            m_content.gameObject.SetActive(!m_content.gameObject.activeInHierarchy);
        }
    }
}
