/*
 * Shows a received reward's icon and count. With hideWhenOne set, a count of 1 leaves the count
 * text empty.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.DailyRewards
{
    public class DailyRewardTooltip : MonoBehaviour
    {
        public Image m_icon;
        public Text m_count;

        public void FillData(Sprite icon, int count, bool hideWhenOne = false)
        {
            m_icon.sprite = icon;
            m_count.text = (count == 1 && hideWhenOne) ? string.Empty : count.ToString();
        }
    }
}
