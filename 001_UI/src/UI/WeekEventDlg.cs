/*
 * Fills the weekly XP event window from the server data each time it is enabled. It shows the
 * player's own place, name, XP and reward, the event progress bar, and up to five leaderboard
 * rows. Every row starts as "--" and is then overwritten by TopPlayers entries read in reverse
 * order. Each entry's Key is shown as XP and its Value as a localized name, and entries past the
 * fifth are ignored. OnPressExit only hides the window.
 */
using System;
using MMO.Client.Unity.Allevik;
using Allevik;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace UI
{
    public class WeekEventDlg : MonoBehaviour
    {
        public Text m_selfName;
        public Text m_selfPos;
        public Text m_selfXp;
        public Text m_selfRevard;

        public Text m_name1;
        public Text m_name2;
        public Text m_name3;
        public Text m_name4;
        public Text m_name5;

        public Text m_xp1;
        public Text m_xp2;
        public Text m_xp3;
        public Text m_xp4;
        public Text m_xp5;

        public Text m_progress;
        public Image m_progressView;

        public Image m_money;
        public Image m_coin;

        public void OnPressExit()
        {
            gameObject.SetActive(false);
        }

        void OnEnable()
        {
            // Both icons are hidden first, so exactly one of them is shown after the reward sign
            // check below.
            m_money.gameObject.SetActive(false);
            m_coin.gameObject.SetActive(false);

            // A position of 0 or less means no place and shows "--", while 7 shows "7.".
            if (RcClient.Instance.Rc.WeekXpEvent.SelfPosition > 0)
            {
                m_selfPos.text = RcClient.Instance.Rc.WeekXpEvent.SelfPosition.ToString() + ".";
            }
            else
            {
                m_selfPos.text = "--";
            }

            m_selfName.text = Core.Game.Instance.LocalizeString( RcClient.Instance.Rc.UserName );
            // The sign of SelfReward picks the currency, and only its magnitude is shown. For
            // example, -50 shows 50 with the money icon, 50 shows 50 with the coin icon, and 0
            // shows the coin icon.
            m_selfRevard.text = Math.Abs(RcClient.Instance.Rc.WeekXpEvent.SelfReward).ToString();

            if (RcClient.Instance.Rc.WeekXpEvent.SelfXp > 0)
            {
                m_selfXp.text = RcClient.Instance.Rc.WeekXpEvent.SelfXp.ToString();
            }
            else
            {
                m_selfXp.text = "--";
            }

            if (RcClient.Instance.Rc.WeekXpEvent.SelfReward < 0)
            {
                m_money.gameObject.SetActive(true);
            }
            else
            {
                m_coin.gameObject.SetActive(true);
            }

            m_progress.text = RcClient.Instance.Rc.WeekXpEvent.CurrXpCount.ToString() + " / " + RcClient.Instance.Rc.WeekXpEvent.MaxXpCount.ToString();
            // The bar fill is current over maximum XP as floats, so 300 / 1200 fills 0.25 of the
            // bar.
            m_progressView.fillAmount = (float)RcClient.Instance.Rc.WeekXpEvent.CurrXpCount / (float)RcClient.Instance.Rc.WeekXpEvent.MaxXpCount;

            m_name1.text = "--";
            m_xp1.text = "--";

            m_name2.text = "--";
            m_xp2.text = "--";

            m_name3.text = "--";
            m_xp3.text = "--";

            m_name4.text = "--";
            m_xp4.text = "--";

            m_name5.text = "--";
            m_xp5.text = "--";

            int i = 0;

            // i counts entries from 1, so the first entry of the reversed list fills row 1, and
            // entries beyond the fifth match no row.
            foreach (var item in System.Linq.Enumerable.Reverse(RcClient.Instance.Rc.WeekXpEvent.TopPlayers))
            {
                i++;
                if(i == 1)
                {
                    m_name1.text = Core.Game.Instance.LocalizeString(item.Value);
                    m_xp1.text = item.Key.ToString();
                }

                if (i == 2)
                {
                    m_name2.text = Core.Game.Instance.LocalizeString(item.Value);
                    m_xp2.text = item.Key.ToString();
                }

                if (i == 3)
                {
                    m_name3.text = Core.Game.Instance.LocalizeString(item.Value);
                    m_xp3.text = item.Key.ToString();
                }

                if (i == 4)
                {
                    m_name4.text = Core.Game.Instance.LocalizeString(item.Value);
                    m_xp4.text = item.Key.ToString();
                }

                if (i == 5)
                {
                    m_name5.text = Core.Game.Instance.LocalizeString(item.Value);
                    m_xp5.text = item.Key.ToString();
                }
            }
        }
    }
}
