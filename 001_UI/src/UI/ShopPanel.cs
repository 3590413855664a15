using System.Collections;
using System.Linq;
using MMO.Common;
using StaticData;
using UI.Extensions;
using UI.Navigation;
using UI.StarterPacks;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// The hangar's shop panel: the goods of one category (GoodShopEntry's "account", "coins",
    /// "money", "storage"), or under "stocks" the starter packs on offer now and the vehicles
    /// offered at a discount. Whoever opens it sets s_currentCategory first.
    /// </summary>
    public class ShopPanel : MonoBehaviour, ITransition
    {
        public static string s_currentCategory = GoodShopEntry.COINS_CATEGORY;

        public Transform m_goodsContainer;
        public ShopGoodView m_goodViewPrefab;
        public ShopPackView m_packViewPrefab;

        /// <summary>
        /// Content of the dialog that shows what was bought.
        /// </summary>
        public GameObject m_buyResultPrefab;
        /// <summary>
        /// Content of the dialog that shows a starter pack before it is bought.
        /// </summary>
        public StarterPackInfo m_windowPrefab;

        public Sprite[] m_coinsIcons;
        public Sprite[] m_moneyIcons;
        public Sprite[] m_vipIcons;

        public INavigator Navigator { get; private set; }

        public Utils.IAP InApp
        {
            get { return Utils.IAP.Instance; }
        }

        public void FadeIn(INavigator navigator, Transform previousPanel)
        {
            Navigator = navigator;
            gameObject.SetActive(true);
            OnSelectCategory(s_currentCategory);
        }

        public void FadeOut()
        {
            StopAllCoroutines();
            gameObject.SetActive(false);
        }

        public void FadeInSameView()
        {
            OnSelectCategory(s_currentCategory);
        }

        /// <summary>
        /// A category tab: shows that category's goods.
        /// </summary>
        public void OnSelectCategory(string category)
        {
            s_currentCategory = category;
            Navigator.SetPanelHeaderName(gameObject, LocalizedText.GetText(GoodShopEntry.GetCategoryNameId(category)).ToUpper());

            StopAllCoroutines();
            m_goodsContainer.ClearContainer();
            if (category == GoodShopEntry.STOCKS_CATEGORY)
            {
                StartCoroutine(FillStocks());
                return;
            }

            foreach (var good in StaticDb.Instance.goods.Values.Where(g => g.type.Value == category).OrderBy(g => g.id.Value))
            {
                m_goodsContainer.AddToContainer(m_goodViewPrefab, view => view.SetView(this, good));
            }
        }

        /// <summary>
        /// The offers come from the server; until they have come the list stays empty.
        /// </summary>
        IEnumerator FillStocks()
        {
            while (StocksManager.Instance.ActiveStocks == null)
            {
                yield return new WaitForSeconds(1f);
            }

            foreach (var packId in StocksManager.Instance.ActiveStocks)
            {
                var pack = StaticDb.Instance.starter_pack[packId];
                m_goodsContainer.AddToContainer(m_packViewPrefab, view => view.SetView(this, pack, StocksManager.Instance.ActiveStockSecondsLeft));
            }
            foreach (var stock in StaticDb.Instance.stocks.Values)
            {
                m_goodsContainer.AddToContainer(m_goodViewPrefab, view => view.SetView(this, stock, StocksManager.Instance.ActiveStockSecondsLeft));
            }
        }

        public Sprite GetGoodIcon(goods good)
        {
            switch (good.type.Value)
            {
                case GoodShopEntry.COINS_CATEGORY:
                    return GetCoinsIcon(good.count.Value);
                case GoodShopEntry.MONEY_CATEGORY:
                    return GetMoneyIcon(good.count.Value);
                default:
                    return GetVipIcon(good.image_icon.Value);
            }
        }

        public Sprite GetStockIcon(stocks stock)
        {
            return LevelObjects.Factory.Instance.GetVehicleSprite(StaticDb.Instance.vehicle[stock.vehicle_id.Value]);
        }

        /// <summary>
        /// The store's price text of the product; empty until the store has listed it.
        /// </summary>
        public string GetPriceInApp(string inAppId)
        {
            return InApp.GetPriceStr(inAppId);
        }

        /// <summary>
        /// Tiers by amount as the starter pack dialog has them; each array needs three sprites.
        /// </summary>
        Sprite GetCoinsIcon(int count)
        {
            if (count >= 25000)
                return m_coinsIcons[2];
            else if (count >= 7500)
                return m_coinsIcons[1];
            return m_coinsIcons[0];
        }

        Sprite GetMoneyIcon(int count)
        {
            if (count >= 2500)
                return m_moneyIcons[2];
            else if (count >= 1200)
                return m_moneyIcons[1];
            return m_moneyIcons[0];
        }

        /// <summary>
        /// Matched by sprite name; null if no sprite carries that name.
        /// </summary>
        Sprite GetVipIcon(string name)
        {
            return m_vipIcons.FirstOrDefault(icon => icon.name.Equals(name));
        }
    }
}
