/*
 * Shows one starter pack tile with its name, its store price and a countdown taken from
 * StocksManager. The buy button opens a StarterPackInfo dialog filled with the pack's entries from
 * static data. SetView must run first, since it stores the panel and pack that OnBuy and the
 * dialog callback read. The sprite arrays are picked by count thresholds or by sprite name in the
 * icon helpers.
 */
using StaticData;
using System.Collections;
using System.Linq;
using UI.StarterPacks;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class ShopPackView : MonoBehaviour
    {

        public const string PACK_ENTRY_MONEY = "money";
        public const string PACK_ENTRY_COINS = "coins";
        public const string PACK_ENTRY_VEHICLE = "vehicle";
        public const string PACK_ENTRY_LVL = "level";
        public const string PACK_ENTRY_GOODS = "goods";

        public Transform m_coinsContainer;
        public Transform m_moneyContainer;
        public Text m_coinsCountText;
        public Text m_moneyCountText;
        public Transform m_realPriceContainer;
        public Transform m_moneyPriceContainer;
        public Text m_realPriceText;
        public Text m_moneyPriceText;
        public Button m_buyButton;
        public Text m_nameText;
        public Text m_descriptionText;

        public Transform m_stockProfitContainer;
        public Text m_stockProfitText;
        public Transform m_stockTimeLeftContainer;
        public Text m_stockTimeLeftText;
        public Image packIcon;

        /// <summary>
        /// GetMoneyIcon and GetCoinsIcon read indexes 0 to 2, so each of these arrays needs at
        /// least three sprites.
        /// </summary>
        public Sprite[] m_moneyIcons;
        public Sprite[] m_coinsIcons;

        public Sprite[] m_vipIcons;
        ShopPanel m_shopPanel;

        starter_pack m_stock;

        public void SetView(ShopPanel shopPanel, starter_pack stock, int secondsLeft)
        {
            m_shopPanel = shopPanel;
            m_stock = stock;
            // Name and description are resolved from the same prefixes plus the pack id, with the
            // pack name passed as the last argument.
            m_nameText.text = Utils.TextUtils.GetEntryText("STARTER_PACK.NAME_", m_stock.id.Value, m_stock.name.Value);
            m_descriptionText.text = Utils.TextUtils.GetEntryText("STARTER_PACK.DESCRIPTION_", m_stock.id.Value, m_stock.name.Value);
            m_coinsContainer.gameObject.SetActive(false);
            m_moneyContainer.gameObject.SetActive(false);
            m_realPriceContainer.gameObject.SetActive(false);
            m_moneyPriceContainer.gameObject.SetActive(false);
            // The description text is filled above but kept hidden on this tile.
            m_descriptionText.gameObject.SetActive(false);
            packIcon.gameObject.SetActive(true);
            packIcon.sprite = LevelObjects.Factory.Instance.GetStockSprite(m_stock.id.Value);
            m_nameText.gameObject.SetActive(true);
            m_stockProfitContainer.gameObject.SetActive(false);
            m_stockTimeLeftContainer.gameObject.SetActive(true);
            // As in ShopGoodView, the countdown comes from StocksManager, not from secondsLeft,
            // and a zero value hides the tile immediately.
            m_stockTimeLeftText.text = Utils.TimeUtils.Time2Str(StocksManager.Instance.ActiveStockSecondsLeft);
            StartCoroutine(StockTimer());
            m_realPriceContainer.gameObject.SetActive(true);
            // A null or empty store price string is shown as empty text, so a missing price never
            // shows null.
            m_realPriceText.text = string.IsNullOrEmpty(Utils.IAP.Instance.GetPriceStr(m_stock.inapp_id.Value))?string.Empty: Utils.IAP.Instance.GetPriceStr(m_stock.inapp_id.Value);
            m_buyButton.onClick.RemoveAllListeners();
            m_buyButton.onClick.AddListener(OnBuy);
        }
        IEnumerator StockTimer()
        {
            while (StocksManager.Instance.ActiveStockSecondsLeft > 0)
            {
                m_stockTimeLeftText.text = Utils.TimeUtils.Time2Str(StocksManager.Instance.ActiveStockSecondsLeft);
                yield return new WaitForSeconds(1);
            }
            gameObject.SetActive(false);
        }
        void OnBuy()
        {
            OnPressBuyStock(m_stock);
        }
        void OnPressBuyStock(starter_pack stock)
        {
            // Uses the panel's generic window prefab. The callback receives the info component and
            // its window.
            UIManager.Instance().ShowDialog<UI.StarterPacks.StarterPackInfo>(m_shopPanel.m_windowPrefab, (info,window) =>
            {
                // Collects every static-data entry whose starter_pack_id matches this pack, e.g.
                // pack 3 gets all entries with starter_pack_id 3, in the dictionary's enumeration
                // order.
                info.SetData(m_stock, StaticDb.Instance.starter_pack_entry.Where(sp => sp.Value.starter_pack_id.Value == m_stock.id.Value).Select(sp => sp.Value).ToList());
                window.SetAreaClosable();
            });
        }

        BuyResultView ShowPurchase()
        {
            return UIManager.Instance().ShowDialog<BuyResultView>(m_shopPanel.m_buyResultPrefab,
                LocalizedText.GetText("HEADER.PURCHASE"),
                                                                     window =>
                                                                     {
                                                                         window.SetAreaClosable();
                                                                     }
                                                                    );
        }

        /// <summary>
        /// Three tiers: 25000 or more uses index 2, 7500 to 24999 uses index 1, and anything lower
        /// uses index 0, e.g. 10000 picks index 1.
        /// </summary>
        Sprite GetCoinsIcon(int count)
        {
            if (count >= 25000)
            {
                return m_coinsIcons[2];
            }
            else if (count >= 7500)
            {
                return m_coinsIcons[1];
            }
            return m_coinsIcons[0];
        }

        /// <summary>
        /// Money tiers are 2500 or more for index 2, 1200 to 2499 for index 1, and below that index
        /// 0, e.g. 1000 picks index 0.
        /// </summary>
        Sprite GetMoneyIcon(int count)
        {
            if (count >= 2500)
            {
                return m_moneyIcons[2];
            }
            else if (count >= 1200)
            {
                return m_moneyIcons[1];
            }
            return m_moneyIcons[0];
        }

        /// <summary>
        /// Returns the first sprite whose name matches exactly, or null when none does.
        /// </summary>
        Sprite GetVipIcon(string name)
        {
            return m_vipIcons.FirstOrDefault(icon => icon.name.Equals(name));
        }
    }
}
