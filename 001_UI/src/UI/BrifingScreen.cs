/*
 * Cycles through an array of slide transforms and shows exactly one slide at a time when next or
 * previous is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class BrifingScreen : MonoBehaviour
    {
        public Transform[] m_arSlides;
        private int m_iCurrSlide = 0;

        public void OnPressNext() {
            m_iCurrSlide++;
            // Moving past the last slide wraps to the first: with three slides, index 3 becomes 0.
            if (m_iCurrSlide >= m_arSlides.Length)
                m_iCurrSlide = 0;
            foreach(Transform slide in m_arSlides)
                slide.gameObject.SetActive(false);
            m_arSlides[m_iCurrSlide].gameObject.SetActive(true);
        }

        public void OnPressPrev()
        {
            m_iCurrSlide--;
            // Moving below zero wraps to the last slide: with three slides, index -1 becomes 2.
            if (m_iCurrSlide < 0)
                m_iCurrSlide = m_arSlides.Length - 1;
            foreach (Transform slide in m_arSlides)
                slide.gameObject.SetActive(false);
            m_arSlides[m_iCurrSlide].gameObject.SetActive(true);
        }

    }

}
