/*
 * Shows the player's Money or Golds, chosen by m_bIsMoney and formatted by TextUtils.MoneyFormat.
 * It redraws only when either balance differs from the values cached at the last redraw.
 */
using Allevik;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace UI
{
    public class GoldView : MonoBehaviour
    {
        public bool m_bIsMoney;
        Text m_textValue;
        private int m_oldCoins;
        private int m_oldMoney;

        void Awake()
        {
            m_textValue = GetComponent<Text>();
            UpdateView();
        }

        void Update()
        {
            if(m_oldCoins == RcClient.Instance.Rc.Golds && m_oldMoney == RcClient.Instance.Rc.Money)
            {
                return;
            }

            UpdateView();
            // Both cached values start at 0, so nonzero balances cause one more redraw in the
            // first Update after Awake.
            m_oldCoins = RcClient.Instance.Rc.Golds;
            m_oldMoney = RcClient.Instance.Rc.Money;
        }

        void UpdateView()
        {
            var count = m_bIsMoney ? RcClient.Instance.Rc.Money : RcClient.Instance.Rc.Golds;
            m_textValue.text = TextUtils.MoneyFormat(count);
        }
    }
}
