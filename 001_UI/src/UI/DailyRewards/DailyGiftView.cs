/*
 * One day cell of the daily rewards calendar. FillData shows the gift icon, count and day label
 * and toggles the taken and selected overlays. It also stores the dialog and the gift details, so
 * the cell's button can later open a closable DailyGiftTooltip filled from them.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.DailyRewards
{
    public class DailyGiftView : MonoBehaviour
    {
        public Button m_showTooltipButton;
        public Image m_icon;
        public Text m_count;
        public Text m_position;
        public Transform m_takenOverlayContainer;

        public bool Taken { set { m_takenOverlayContainer.gameObject.SetActive(value); } }

        public GameObject m_tooltipPrefab;

        public Transform m_selectedContent;
        public bool Selected { set { m_selectedContent.gameObject.SetActive(value); } }


        public void FillData(DailyRewardsDlg dlg, string giftType, int count, string name, string description, int position, bool taken, bool selected = false)
        {
            Parent = dlg;
            m_icon.sprite = dlg.FindGiftSprite(giftType);
            m_count.text = count.ToString();
            m_position.text = string.Format("{0} {1}", position, LocalizedText.GetText("DAY").ToUpper());
            Taken = taken;
            Selected = selected;
            Type = giftType;
            // The tooltip title is the localized name, a space and the count, so a count of 5 ends
            // the title with 5.
            Name = string.Format("{0} {1}", LocalizedText.GetText(name), count);
            Description = LocalizedText.GetText(description);
            Position = position;
            m_showTooltipButton.onClick.AddListener(() =>
            {
                ModalWindow mw = null;
                // mw is assigned only inside the callback, so the next lines rely on ShowDialog
                // invoking that callback before it returns.
                DailyGiftTooltip view = UIManager.Instance().ShowDialog<DailyGiftTooltip>(m_tooltipPrefab, string.Empty, window => { mw = window; });
                view.FillData(Parent.FindGiftSprite(Type), Name, Description, Position);
                mw.SetAreaClosable();
            });
        }

        private DailyRewardsDlg Parent { get; set; }
        private string Type { get; set; }
        private string Name { get; set; }
        private string Description { get; set; }
        private int Position { get; set; }
    }
}
