/*
 * Puts one string into the Text field assigned in m_text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.DailyRewards {
    public class TextTooltip : MonoBehaviour
    {
        public Text m_text;

        public void FillData(string text)
        {
            m_text.text = text;
        }
    }
}
