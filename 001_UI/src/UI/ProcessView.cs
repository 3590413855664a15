/*
 * Shows a localized waiting label and adds trailing dots to it, one step every m_animationSpeed
 * seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    /// <summary>
    /// Компонент, анимирует строку ожидания
    /// </summary>
    public class ProcessView : MonoBehaviour
    {
        public Text m_text;
        public float m_animationSpeed = 0.25f;
        public int m_pointsCount = 3;

        string m_rawText;

        void OnEnable()
        {
            m_rawText = LocalizedText.GetText("LABLE.WAIT");
            // Cuts the text at its first dot, so a text like "Please wait..." becomes "Please
            // wait"; a text with no dot makes Remove throw.
            m_rawText = m_rawText.Remove(m_rawText.IndexOf(".", System.StringComparison.Ordinal));

            m_text.text = m_rawText;

            StartCoroutine(AnimateText());
        }

        IEnumerator AnimateText()
        {
            int points = 0;

            while (true)
            {
                yield return new WaitForSeconds(m_animationSpeed);

                points++;
                m_text.text += ".";

                // With 3 points the label shows no dots, then one, then two; the third dot is
                // replaced by the reset in the same step, so it is never seen.
                if (points >= m_pointsCount)
                {
                    points = 0;
                    m_text.text = m_rawText;
                }
            }
        }
    }
}
