using System;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace UI.Buttons
{
    /// <summary>
    /// A buy button with its label and price: a price above zero is in coins, below zero in
    /// money (cubes), as equipment prices are written.
    /// </summary>
    public class BuyButton : MonoBehaviour
    {
        public Button m_button;
        public Text m_buyText;
        public Text m_priceText;
        public Image m_coinsIcon;
        public Image m_moneyIcon;

        public void SetBuyText(string text)
        {
            m_buyText.text = text;
        }

        public void SetPriceAndHandler(int price, Action handler)
        {
            bool isCoinsPrice = price > 0;
            m_priceText.text = TextUtils.MoneyFormat(Math.Abs(price));
            m_coinsIcon.gameObject.SetActive(isCoinsPrice);
            m_moneyIcon.gameObject.SetActive(!isCoinsPrice);

            m_button.onClick.RemoveAllListeners();
            m_button.onClick.AddListener(() => handler());
        }
    }
}
