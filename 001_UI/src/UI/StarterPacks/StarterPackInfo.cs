/*
 * Fills the starter-pack dialog and handles its buttons. The controller calls SetData after the
 * dialog is created. SetData writes the localized name and description, sets the item images taken
 * from the container, toggles the show-all-stocks button and writes the buy label with the store
 * price. A pack with a single entry gets an icon chosen by entry type and returns early. Otherwise
 * only the first image is shown, stretched over its parent, with the pack's stock sprite. OnBuy
 * and OnShowAllStocks both close the window member found in OnEnable.
 */
using DG.Tweening;
using StaticData;
using System.Collections.Generic;
using System.Linq;
using UI.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace UI.StarterPacks
{
    public class StarterPackInfo : MonoBehaviour
    {
        /// <summary>
        /// These are compared against entry_type in ResolveIconForEntry. "level" has no case there,
        /// so such an entry leaves the sprite unchanged.
        /// </summary>
        public const string STARTER_PACK_ENTRY_MONEY = "money";
        public const string STARTER_PACK_ENTRY_COINS = "coins";
        public const string STARTER_PACK_ENTRY_VEHICLE = "vehicle";
        public const string STARTER_PACK_ENTRY_LVL = "level";
        public const string STARTER_PACK_ENTRY_GOODS = "goods";

        public Text m_name;
        public Text m_description;
        public Transform m_itemsContainer;

        /// <summary>
        /// The money and coins arrays are indexed 0 to 2 by count thresholds, so they need three
        /// sprites ordered from small to large amounts.
        /// </summary>
        public Sprite[] m_moneyIcons;
        public Sprite[] m_coinsIcons;
        public Sprite[] m_vipIcons;

        private List<Image> m_itemImages = new List<Image>();

        public Text m_price;

        private ModalWindowMember m_windowMember;

        public GameObject buttonShowAllStocks;

        /// <summary>
        /// Filled on first access from m_itemsContainer through the ForEach extension. An empty
        /// result leaves the count at zero, so the gathering repeats on the next access.
        /// </summary>
        private List<Image> ItemImages
        {
            get
            {
                if (m_itemImages.Count <= 0)
                    m_itemsContainer.ForEach<UnityEngine.UI.Image>(
                        (image, i) =>
                        {
                            m_itemImages.Add(image);
                        });

                return m_itemImages;
            }
        }



        void OnEnable()
        {
            // OnBuy and OnShowAllStocks rely on this component to close the dialog.
            m_windowMember = GetComponent<ModalWindowMember>();
        }

        starter_pack m_pack;

        public void OnShowAllStocks()
        {
            m_windowMember.CloseWindow();
            // The static category is written before OpenPanel, so it is already set when the shop
            // panel opens.
            ShopPanel.s_currentCategory = "stocks";
            FindObjectOfType<HangarController>().m_navigationController.OpenPanel("shop");
        }

        public void SetData(starter_pack pack, List<starter_pack_entry> entries)
        {
            m_pack = pack;
            // Both lookups pass the pack name as the fallback argument, and the description also
            // uses the name rather than a separate field.
            m_name.text = Utils.TextUtils.GetEntryText("STARTER_PACK.NAME_", pack.id.Value, pack.name.Value);
            m_description.text = Utils.TextUtils.GetEntryText("STARTER_PACK.DESCRIPTION_", pack.id.Value, pack.name.Value);

            // With exactly one entry, only the first image gets a type icon. The method then
            // returns without changing image visibility, the stocks button or the price text.
            if (entries.Count == 1)
            {
                ResolveIconForEntry(ItemImages[0], entries[0]);
                return;
            }

            foreach (var item in ItemImages)
            {
                item.gameObject.SetActive(false);
            }

            // Capped by the image count, so 4 entries and 3 images give 3. Only index 0 does
            // anything in the loop, so exactly one image ends up visible.
            int itemsCount = Mathf.Min(entries.Count, ItemImages.Count);

            for (int i = 0; i < itemsCount; ++i)

            {
                if (i == 0)
                {
                    ItemImages[i].sprite = LevelObjects.Factory.Instance.GetStockSprite(m_pack.id.Value);
                    ItemImages[i].GetComponent<LayoutElement>().enabled = false;

                    RectTransform r = ItemImages[i].GetComponent<RectTransform>();
                    // Anchors from 0 to 1 with zero offsets make the image fill its parent
                    // rectangle exactly.
                    r.anchorMin = new Vector2(0, 0);
                    r.anchorMax = new Vector2(1, 1);
                    r.offsetMin = new Vector2(0, 0);
                    r.offsetMax = new Vector2(0, 0);

                    ItemImages[i].gameObject.SetActive(true);

                }
            }
            // Packs flagged as starter hide the link to all stocks, and every other pack shows it.
            if (m_pack.is_starter.Value > 0)
            {

                buttonShowAllStocks.SetActive(false);
            }
            else
            {
                buttonShowAllStocks.SetActive(true);
            }

            // Falls back to the fixed "7.5 $" text when the store returns a null or empty price
            // string.
            string priceString = string.IsNullOrEmpty(Utils.IAP.Instance.GetPriceStr(m_pack.inapp_id.Value)) ? "7.5 $" : Utils.IAP.Instance.GetPriceStr(m_pack.inapp_id.Value);
            // Produces, for example, "BUY    7.5 $", with four spaces between the label and the
            // price.
            m_price.text = string.Format("{0}    {1}", LocalizedText.GetText("LABEL.BUY").ToUpper(), priceString);
        }


        private void ResolveIconForEntry(Image iconImage, starter_pack_entry entry)
        {
            switch (entry.entry_type.Value)
            {
                // Vehicle and goods entries look up static tables by external_id, while coins and
                // money pick an icon from the count.
                case STARTER_PACK_ENTRY_VEHICLE: iconImage.sprite = LevelObjects.Factory.Instance.GetVehicleSprite(StaticDb.Instance.vehicle[entry.external_id.Value]); break;
                case STARTER_PACK_ENTRY_COINS: iconImage.sprite = GetCoinsIcon(entry.count.Value); break;
                case STARTER_PACK_ENTRY_MONEY: iconImage.sprite = GetMoneyIcon(entry.count.Value); break;
                case STARTER_PACK_ENTRY_GOODS: iconImage.sprite = GetVipIcon(StaticDb.Instance.goods[entry.external_id.Value].image_icon.Value); break;
            }
        }

        public void OnBuy()
        {
            // The analytics event is sent before the window closes and the purchase starts.
            GoogleAnalytics.Client.SendEventHit("InApp", "TryBuyStarterPack", "TryBuyStarterPack");

            m_windowMember.CloseWindow();
            Debug.Log("Starter pack in-app: " + m_pack.inapp_id.Value);
            string packToBuy = m_pack.inapp_id.Value;

            Utils.IAP.Instance.TryBuy(packToBuy);
        }

        private Sprite GetCoinsIcon(int count)
        {
            // Counts of 25000 and above give index 2, 7500 to 24999 give index 1, and anything
            // lower gives 0. For example, 10000 gives index 1.
            if (count >= 25000)
                return m_coinsIcons[2];
            else if (count >= 7500)
                return m_coinsIcons[1];
            else
                return m_coinsIcons[0];
        }

        private Sprite GetMoneyIcon(int count)
        {
            // Counts of 2500 and above give index 2, 1200 to 2499 give index 1, and anything lower
            // gives 0. For example, 1500 gives index 1.
            if (count >= 2500)
                return m_moneyIcons[2];
            else if (count >= 1200)
                return m_moneyIcons[1];
            else
                return m_moneyIcons[0];
        }

        private Sprite GetVipIcon(string name)
        {
            // Matches the sprite's asset name exactly and returns null when no sprite matches.
            return m_vipIcons.FirstOrDefault(icon => icon.name.Equals(name));
        }


    }
}
