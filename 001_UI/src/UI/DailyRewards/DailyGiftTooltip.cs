/*
 * Fills a gift tooltip's icon, name and description. It inserts the day position into the
 * localized GIFT.ENTER_COUNT format as {0}, for example 3 for the third day.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.DailyRewards
{
    public class DailyGiftTooltip : MonoBehaviour
    {
        public Image m_icon;
        public Text m_name;
        public Text m_description;
        public Text m_position;

        public void FillData(Sprite icon, string name, string description, int position)
        {
            var enterCount = LocalizedText.GetText("GIFT.ENTER_COUNT");
            m_icon.sprite = icon;
            m_name.text = name;
            m_description.text = description;
            m_position.text = string.Format(enterCount, position);
        }
    }
}
