/*
 * Shows a currency icon, the player's current balance and a required amount; the flag picks coins
 * (Golds) or cubes (Money) for both the icon and the balance.
 */
using MMO.Client.Unity.Allevik;
using StaticData;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class GameCurrencyInfo : MonoBehaviour
    {
        public Image m_currencyIcon;
        public Text m_nowCount;
        public Text m_needCount;

        public Sprite m_coinsSprite;
        public Sprite m_cubesSprite;

        public void Show(bool coins, int needCount)
        {
            m_currencyIcon.sprite = coins ? m_coinsSprite : m_cubesSprite;
            m_nowCount.text = coins ? Rc.Instance.Golds.ToString() : Rc.Instance.Money.ToString();
            // Yields text like " / 150", which reads after the balance as "320 / 150".
            m_needCount.text = " / " + needCount;
        }
    }
}
