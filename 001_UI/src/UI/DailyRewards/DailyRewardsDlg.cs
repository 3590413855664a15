/*
 * Runs the daily rewards calendar. On enable it polls every frame until the server data holds a
 * bonus list. FillView then rebuilds one DailyGiftView per bonus and either hides the pickup
 * controls, when every day is taken, or lets CheckForCooldown show a countdown or the pickup
 * button. Picking up sends a request whose handler redraws the calendar, hides the controls, or
 * marks the day taken, shows the reward and closes the dialog. Cell order follows bonus order, so
 * LastPickedGift indexes both the last taken cell and the next day.
 */
using MMO.Client.Unity.Allevik;
using UnityEngine;
using System.Collections;
using MMO.Common.Operations;
using System;
using MMO.Client.Unity.Operations;
using System.Linq;
using UI.Extensions;
using UI.Tooltip;
using UnityEngine.UI;
using Cl2Rc_TryToPickupDailyBonus = MMO.Client.Unity.Operations.Cl2Rc_TryToPickupDailyBonus;

namespace UI.DailyRewards
{
    public class DailyRewardsDlg : MonoBehaviour
    {
        public GameObject m_dailyGiftViewPrefab;
        public GameObject m_textTooltipPrefab;
        public GameObject m_tooltipPrefab;
        public DailyRewardTooltip m_giftRewardTooltipPrefab;

        public Transform m_giftsContainer;
        public Transform m_timerContainer;

        public Button m_getGiftButton;
        public Text m_nextCombination;
        public Text m_nextGiftTimer;
        public Transform m_process;

        /// <summary>
        /// Cached on each enable, and every later read of bonuses, gifts and pickup times goes
        /// through it.
        /// </summary>
        private MMO.Client.Unity.Allevik.Rc m_rc;

        private Tooltip.Tooltip m_rewardTooltip;

        /// <summary>
        /// Has to be set by whoever opens this dialog, because a successful pickup closes it.
        /// </summary>
        public ModalWindow ModalWindow { get; set; }

        private void OnEnable()
        {
            m_process.gameObject.SetActive(true);
            m_rc = Allevik.RcClient.Instance.Rc;

            var bonuses = m_rc.Bonuses;

            if (bonuses == null)
            {
                m_getGiftButton.gameObject.SetActive(false);
                StartCoroutine(WaitForUpdateBonuses());
            }
            else
            {
                FillView();
            }
        }

        private IEnumerator WaitForUpdateBonuses()
        {
            while (m_rc.Bonuses == null)
            {
                yield return null;
            }

            FillView();
        }

        private void FillView()
        {
            m_process.gameObject.SetActive(false);
            
            m_giftsContainer.ClearContainer();

            m_giftsContainer.FillContainer<DailyBonus, DailyGiftView>(m_rc.Bonuses, m_dailyGiftViewPrefab, (bonus, view, i) =>
            {
                var position = i + 1;
                // Each bonus is expected to have a gift with a matching id. A day is taken when
                // its zero-based index is below LastPickedGift, so with 3 taken, days 1 to 3 show
                // the taken overlay.
                var gift = m_rc.Gifts.Find(g => g.id == bonus.gift_id);
                view.FillData(this, gift.type, bonus.count, gift.name, gift.description, position, i < m_rc.LastPickedGift);
            });

            var date = DateTime.UtcNow;
            // Days left in the current UTC month go into the text, for example 31 - 20 = 11 on the
            // 20th of a 31-day month.
            m_nextCombination.text = string.Format(LocalizedText.GetText("GIFT.DAILY_BONUS.RELOAD"), (DateTime.DaysInMonth(date.Year, date.Month) - date.Day));

            // With every day already taken, neither the button nor the timer is shown, and no day
            // is selected.
            if (m_rc.LastPickedGift == m_rc.Bonuses.Count)
            {
                m_getGiftButton.gameObject.SetActive(false);
                m_timerContainer.gameObject.SetActive(false);
                return;
            }

            CheckForCooldown();
        }

        void FitBonuses()
        {
            var containerRect = m_giftsContainer.GetComponent<RectTransform>();
            var containerLayout = m_giftsContainer.GetComponent<GridLayoutGroup>();
            var containerWidth = containerRect.rect.width;
            const int maxItemsPerWidth = 5;
            var cellWidth = (containerWidth - containerLayout.padding.left - containerLayout.padding.right - (maxItemsPerWidth - 1) * containerLayout.spacing.x) / maxItemsPerWidth;
            containerLayout.cellSize = new Vector2(cellWidth, cellWidth);
        }

        private void CheckForCooldown()
        {
            var haveCooldown = DateTime.UtcNow < m_rc.AvaliablePickupGiftTime;
            m_getGiftButton.gameObject.SetActive(!haveCooldown);
            m_timerContainer.gameObject.SetActive(haveCooldown);

            if (haveCooldown)
            {
                StartCoroutine(UpdateGiftCooldown());
            }
            else
            {
                StartCoroutine(SelectCurrentGift());
            }
        }

        private IEnumerator UpdateGiftCooldown()
        {
            // The pickup time is re-read every second, so a change to AvaliablePickupGiftTime
            // during the countdown is followed. Once that time passes, the button replaces the
            // timer.
            var deltaTime = m_rc.AvaliablePickupGiftTime - DateTime.UtcNow;
            m_nextGiftTimer.text = Utils.TimeUtils.TimeSpanToFormatString(deltaTime, true);

            while (DateTime.UtcNow < m_rc.AvaliablePickupGiftTime)
            {
                yield return new WaitForSeconds(1f);
                deltaTime = m_rc.AvaliablePickupGiftTime - DateTime.UtcNow;
                m_nextGiftTimer.text = Utils.TimeUtils.TimeSpanToFormatString(deltaTime, true);
            }

            m_getGiftButton.gameObject.SetActive(true);
            m_timerContainer.gameObject.SetActive(false);

            StartCoroutine(SelectCurrentGift());
        }

        public void OnTryPickupGift()
        {
            m_process.gameObject.SetActive(true);
            // The progress indicator stays on until OnPickupResult receives the reply.
            Cl2Rc_TryToPickupDailyBonus.SendRequest(m_rc, OnPickupResult);
        }

        private void OnPickupResult(MMO.Common.IOperationHandler opHandler, MMO.Common.EOpRet opResult)
        {
            m_process.gameObject.SetActive(false);

            var handler = (Cl2Rc_TryToPickupDailyBonus.Handler)opHandler;

            // An out-of-date gift table redraws the calendar from the data just received instead of
            // marking a day.
            if (handler.Response.m_result == EPickupDailyResult.OLD_GIFT_TABLE)
            {
                FillView();
                return;
            }

            if (handler.Response.m_result == EPickupDailyResult.GET_ALL_GIFTS)
            {
                m_getGiftButton.gameObject.SetActive(false);
                m_nextGiftTimer.gameObject.SetActive(false);
                return;
            }

            // The code takes LastPickedGift as already counting the new day. With 3 taken, child
            // 2, the third cell, is marked.
            var giftView = m_giftsContainer.GetChild(m_rc.LastPickedGift - 1).GetComponent<DailyGiftView>();

            giftView.Taken = true;

            UIManager.Instance().ShowDialog<DailyRewardTooltip>(m_giftRewardTooltipPrefab, string.Empty, 
                (view, window) => 
                {
                    // The count is parsed back from the cell's text, which DailyGiftView writes
                    // with count.ToString(). The reward window closes itself after 3 seconds
                    // through Invoke by method name.
                    view.FillData(giftView.m_icon.sprite, int.Parse(giftView.m_count.text));
                    window.Invoke("Close", 3f);
                    window.SetAreaClosable();
                });
            
            ModalWindow.Close();
        }

        [SerializeField]
        public Sprite[] m_giftIcons;

        /// <summary>
        /// Matches a sprite's asset name to the gift type string, and returns null when no sprite
        /// matches.
        /// </summary>
        public Sprite FindGiftSprite(string giftType)
        {
            return m_giftIcons.FirstOrDefault(icon => icon.name == giftType);
        }

        private IEnumerator SelectCurrentGift()
        {
            if (m_rc.LastPickedGift == m_rc.Bonuses.Count)
            {
                yield break;
            }
            // Waits one frame, so the lookup runs after the frame in which FillView rebuilt the
            // container. Child LastPickedGift is the first untaken day.
            yield return null;
            var giftView = m_giftsContainer.GetChild(m_rc.LastPickedGift).GetComponent<DailyGiftView>();
            giftView.Selected = true;
        }
    }
}
