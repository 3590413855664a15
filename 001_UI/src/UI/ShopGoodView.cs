/*
 * Fills one shop tile either from a goods row or from a stocks row, then wires the buy button to a
 * purchase flow that matches that row. The goods overload picks which containers to show from the
 * row's type string. The stocks overload shows profit and a countdown driven by StocksManager.
 * OnBuy routes by whichever of m_good or m_stock is set, checking m_good first. Each server-backed
 * flow sends an analytics event, checks the player's Money against the price, shows a progress
 * indicator and sends a request. On success it opens a BuyResultView dialog through ShowPurchase.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Utils;
using StaticData;

namespace UI
{
    public class ShopGoodView : MonoBehaviour
    {
        
        public Image m_goodIcon;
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


        /// <summary>
        /// Kept so the purchase callbacks can reach the icon lookups and the result prefab.
        /// </summary>
        ShopPanel m_shopPanel;
        /// <summary>
        /// A non-null m_good makes OnBuy take the goods branch, even if m_stock is also set.
        /// </summary>
        goods m_good;

        stocks m_stock;

        public void SetView(ShopPanel shopPanel, goods good)
        {
            m_shopPanel = shopPanel;
            m_good = good;
            m_goodIcon.sprite = shopPanel.GetGoodIcon(good);
            // Everything optional is hidden first so a reused tile shows only what the switch
            // below turns back on.
            m_nameText.gameObject.SetActive(false);
            m_descriptionText.gameObject.SetActive(false);
            m_coinsContainer.gameObject.SetActive(false);
            m_moneyContainer.gameObject.SetActive(false);
            m_realPriceContainer.gameObject.SetActive(false);
            m_moneyPriceContainer.gameObject.SetActive(false);
            // Only the coins case reactivates a container's parent here, through
            // m_coinsContainer.parent. The money case reactivates m_moneyContainer.parent itself.
            m_moneyContainer.parent.gameObject.SetActive(false);

            // The type string decides the layout. An unrecognised type leaves only the icon
            // visible, but the buy button is still wired.
            switch (good.type.Value)
            {
                case "account":
                    m_moneyPriceContainer.gameObject.SetActive(true);
                    m_moneyPriceText.text = TextUtils.MoneyFormat(good.money_price.Value);
                    m_nameText.gameObject.SetActive(true);
                    m_descriptionText.gameObject.SetActive(true);
                    m_nameText.text = LocalizedText.GetText(good.name.Value);
                    m_descriptionText.text = LocalizedText.GetText(good.description.Value);
                    break;
                case "money":
                    m_moneyContainer.parent.gameObject.SetActive(true);
                    m_moneyContainer.gameObject.SetActive(true);
                    m_moneyCountText.text = TextUtils.MoneyFormat( good.count.Value);
                    m_realPriceContainer.gameObject.SetActive(true);
                    // Money goods show a store price text looked up by their in-app id instead of
                    // an in-game price.
                    m_realPriceText.text = shopPanel.GetPriceInApp(good.in_app_id.Value);
                    break;
                case "coins":
                    m_coinsContainer.parent.gameObject.SetActive(true);
                    m_coinsContainer.gameObject.SetActive(true);
                    m_coinsCountText.text = TextUtils.MoneyFormat(good.count.Value);
                    m_moneyPriceContainer.gameObject.SetActive(true);
                    m_moneyPriceText.text = TextUtils.MoneyFormat(good.money_price.Value);
                    break;
                case "storage":
                    m_nameText.gameObject.SetActive(true);
                    m_nameText.text = LocalizedText.GetText(good.name.Value);
                    m_moneyPriceContainer.gameObject.SetActive(true);
                    m_moneyPriceText.text = TextUtils.MoneyFormat(good.money_price.Value);
                    break;
            }

            // Clearing old listeners first stops a reused tile from calling OnBuy twice per click.
            m_buyButton.onClick.RemoveAllListeners();
            m_buyButton.onClick.AddListener(OnBuy);
        }

        public void SetView(ShopPanel shopPanel, stocks stock, int secondsLeft)
        {
            m_shopPanel = shopPanel;
            m_stock = stock;
            // This overload leaves m_good untouched. Its countdown reads StocksManager rather than
            // the secondsLeft argument.
            m_goodIcon.sprite = shopPanel.GetStockIcon(stock);
            m_coinsContainer.gameObject.SetActive(false);
            m_moneyContainer.gameObject.SetActive(false);
            m_realPriceContainer.gameObject.SetActive(false);
            m_moneyPriceContainer.gameObject.SetActive(false);
            m_descriptionText.gameObject.SetActive(false);
            m_nameText.gameObject.SetActive(true);
            m_nameText.text = LocalizedText.GetText(stock.description.Value);
            m_stockProfitContainer.gameObject.SetActive(true);
            // The benefit value is shown as a percentage, e.g. 30 becomes "30%".
            m_stockProfitText.text = string.Format("{0}%", stock.fake_benefit.Value);
            m_stockTimeLeftContainer.gameObject.SetActive(true);
            m_stockTimeLeftText.text = TimeUtils.Time2Str(StocksManager.Instance.ActiveStockSecondsLeft);
            // If no seconds are left, the coroutine hides the tile right away, before this method
            // returns.
            StartCoroutine(StockTimer());
            m_moneyPriceContainer.gameObject.SetActive(true);
            // The stock price is shown with plain ToString, unlike the MoneyFormat used for goods
            // prices.
            m_moneyPriceText.text = stock.money_price.Value.ToString();
            m_buyButton.onClick.RemoveAllListeners();
            m_buyButton.onClick.AddListener(OnBuy);
        }

        /// <summary>
        /// Refreshes the countdown about once a second of scaled game time. Once the manager
        /// reports zero or less, it deactivates the tile, which also ends coroutines running on it.
        /// </summary>
        IEnumerator StockTimer()
        {
            while (StocksManager.Instance.ActiveStockSecondsLeft > 0)
            {
                m_stockTimeLeftText.text = TimeUtils.Time2Str(StocksManager.Instance.ActiveStockSecondsLeft);
                yield return new WaitForSeconds(1);
            }
            gameObject.SetActive(false);
        }

        void OnBuy()
        {
            // Storage goods reach the switch but have no purchase action, so pressing buy on them
            // does nothing.
            if (m_good != null)
            {
                switch (m_good.type.Value)
                {
                    case "account":
                        OnPressBuyVip(m_good);
                        break;
                    case "money":
                        OnPressBuyMoney(m_good);
                        break;
                    case "coins":
                        OnPressBuyGold(m_good);
                        break;
                    case "storage":
                        break;
                }
            }
            else if (m_stock != null)
            {
                OnPressBuyStock(m_stock);
            }
        }

        /// <summary>
        /// The analytics event is sent before the balance check, so it is also recorded for
        /// attempts the player cannot afford.
        /// </summary>
        void OnPressBuyStock(stocks stock)
        {
            GoogleAnalytics.Client.SendEventHit("InApp", "TryBuyStock", "TryBuyStock", stock.vehicle_id.Value, false);
            // Not enough Money opens the lack-of-currency dialog with the price and sends no
            // request.
            if (Allevik.RcClient.Instance.Rc.Money < stock.money_price.Value)
            {
                UIManager.Instance().ShowDialogOfLackCubes(stock.money_price.Value);
                return;
            }
            UIManager.Instance().ShowProcess();
            //buy good
            MMO.Client.Unity.Operations.Cl2Rc_TryToBuyStock.SendRequest(Allevik.RcClient.Instance.Rc, stock.id.Value, (handler, ret) =>
            {
                //Hide progress
                UIManager.Instance().HideProcess();
                // Progress is hidden before the success check, so a failed response just closes
                // the indicator without any message.
                var stockHandler = handler as MMO.Client.Unity.Operations.Cl2Rc_TryToBuyStock.Handler;
                if (stockHandler.Response.m_success)
                {
                    //Show Purchase UI
                    var view = ShowPurchase();
                    // Goes through the vehicle-sprite overload, which hides the count label.
                    view.SetView(stock);
                }
            });
           
        }



        /// <summary>
        /// Same shape as the stock flow, but it uses the goods request and hides progress only
        /// after the result dialog has been opened.
        /// </summary>
        void OnPressBuyVip(goods good)
        {
            GoogleAnalytics.Client.SendEventHit("InApp", "TryBuyVip", "TryBuyVip", good.count.Value, false);
            //check price
            if(Allevik.RcClient.Instance.Rc.Money < good.money_price.Value)
            {
                UIManager.Instance().ShowDialogOfLackCubes(good.money_price.Value);
                return;
            }
            //Show progress
            UIManager.Instance().ShowProcess();
            //buy good
            MMO.Client.Unity.Operations.Cl2Rc_TryToBuyGood.SendRequest(Allevik.RcClient.Instance.Rc, good.id.Value, (handler, ret) =>
            {
                var h = handler as MMO.Client.Unity.Operations.Cl2Rc_TryToBuyGood.Handler;

                //Show purchase
                if (h.Response.m_success)
                {
                    var view = ShowPurchase();
                    // The label is the localized name with every '-' replaced by '+', e.g. "VIP-7"
                    // becomes "VIP+7".
                    view.SetView(m_shopPanel.GetGoodIcon(good), LocalizedText.GetText(good.name.Value).Replace("-","+"));
                }
                //Hide progress
                UIManager.Instance().HideProcess();
            });
        }

        /// <summary>
        /// Coins are bought through the client's TryBuyGold with the good's count. Its handler
        /// reports success in m_bSuccess.
        /// </summary>
        void OnPressBuyGold(goods good)
        {
            GoogleAnalytics.Client.SendEventHit("InApp", "TryBuyCoins", "TryBuyCoins", good.count.Value, false);
            //check price
            if (Allevik.RcClient.Instance.Rc.Money < good.money_price.Value)
            {
                UIManager.Instance().ShowDialogOfLackCubes(good.money_price.Value);
                return;
            }
            //Show progress
            UIManager.Instance().ShowProcess();
            //Buy Gold
            Allevik.RcClient.Instance.Rc.TryBuyGold(good.count.Value, (handler, retCode) =>
            {
                var buyGoldHandler = handler as MMO.Client.Unity.Operations.Cl2Sv_BuyGolds.Handler;
                if (buyGoldHandler.Response.m_bSuccess)
                {
                    var view = ShowPurchase();
                    // The int overload shows the count, e.g. 5000 shows "5000", while a count of 1
                    // or less hides the label.
                    view.SetView(m_shopPanel.GetGoodIcon(good), good.count.Value);
                }
                UIManager.Instance().HideProcess();
            });
        }

        /// <summary>
        /// Money goods go to the in-app store by product id. This method does no balance check,
        /// shows no progress and opens no result dialog.
        /// </summary>
        void OnPressBuyMoney(goods good)
        {
            GoogleAnalytics.Client.SendEventHit("InApp", "TryBuyBoxes", "TryBuyBoxes", good.count.Value, false);
            string productName = good.in_app_id.Value;
            m_shopPanel.InApp.TryBuy(productName);
        }

        /// <summary>
        /// Opens the result dialog from the panel's prefab under the localized purchase header and
        /// calls SetAreaClosable on the window before returning the BuyResultView.
        /// </summary>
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
    }
}
