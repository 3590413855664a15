/*
 * Fills a warehouse card for one equipment entry and connects its buy button to a server purchase
 * request. SetData first shows which vehicle classes may use the item, decoded from a bit mask. It
 * then shows the icon, name and description, and how many the player owns against a base limit, as
 * both text and a fill bar. The buy handler shows a process indicator and sends the purchase
 * request; on reply it hides the indicator, closes Window and runs BuyCallback. Window must
 * therefore be set before any purchase reply arrives.
 */
using Core;
using MMO.Client.Unity.Operations;
using MMO.Client.Unity.Allevik;
using StaticData;
using UI.Buttons;
using UI.Extensions;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace UI.Hangar.Warehouse
{
    public class WarehouseEquipmentInfo : UIView<equipment_entry>
    {
        public Image m_lightIcon;
        public Image m_mediumIcon;
        public Image m_heavyIcon;
        public Image m_sauIcon;
        public Image m_equipmentIconBackground;
        public Image m_equipmentIcon;
        public Text m_equipmentText;
        public Image m_equipmentChestIcon;
        public Text m_leftCountText;
        public Text m_maxText;
        public Text m_countText;
        public Image m_scaleCount;
        public Text m_description;
        public Transform m_buyContainer;
        public BuyButton m_buyButtonPrefab;

        public ModalWindow Window
        {
            get; set;
        }

        public System.Action BuyCallback
        {
            get; set;
        }

        public override void SetData(equipment_entry data)
        {
            base.SetData(data);

            // The mask is cast to byte, so only its low eight bits count. Bits 8, 4, 2 and 1 map
            // to the light, medium, heavy and m_sauIcon icons; for example, mask 12 shows only
            // light and medium.
            var vehicleClassMask = (byte)m_data.vehicle_class_mask.Value;

            m_lightIcon.gameObject.SetActive((vehicleClassMask & 8) > 0);
            m_mediumIcon.gameObject.SetActive((vehicleClassMask & 4) > 0);
            m_heavyIcon.gameObject.SetActive((vehicleClassMask & 2) > 0);
            m_sauIcon.gameObject.SetActive((vehicleClassMask & 1) > 0);

            m_equipmentIconBackground.color = LevelObjects.Factory.Instance.GetEquipmentBackgroundColor(data);
            m_equipmentIcon.sprite = LevelObjects.Factory.Instance.GetEquipmentSprite(data);
            m_equipmentText.text = TextUtils.EquipmentName(data);
            m_equipmentChestIcon.sprite = LevelObjects.Factory.Instance.GetEquipmentChestSprite(data);

            int equipmentCount = Allevik.RcClient.Instance.Rc.EquipmentCount(data.id.Value);
            // Owning as many as BaseEquipmentLimit or more counts as full: the remaining-count
            // text is hidden and the max label is shown.
            bool isMax = equipmentCount >= Allevik.RcClient.Instance.Rc.BaseEquipmentLimit;

            if (isMax)
            {
                m_leftCountText.gameObject.SetActive(false);
            }
            else
            {
                m_leftCountText.text = $"{LocalizedText.GetText("WAREHOUSE.LEFT")} {equipmentCount} {LocalizedText.GetText("PIECE")}";
            }
            m_maxText.gameObject.SetActive(isMax);
            m_countText.text = equipmentCount.ToString();
            // The fill is owned over limit, clamped to 0..1; 3 of 5 gives 0.6, while 7 of 5 stays
            // at 1.
            m_scaleCount.fillAmount = Mathf.Clamp01((float)equipmentCount / Allevik.RcClient.Instance.Rc.BaseEquipmentLimit);
            m_description.text = TextUtils.EquipmentDescription(data);

            // Adds one buy button built from the prefab. Its label shows the pack size, such as
            // "Buy (+10)", and its price is the entry's price.
            m_buyContainer.AddToContainer(m_buyButtonPrefab, (button) =>
            {
                button.SetBuyText($"{LocalizedText.GetText("LABEL.BUY")} (+{data.pack_size.Value})");
                button.SetPriceAndHandler(data.price.Value, () =>
                {
                    UIManager.Instance().ShowProcess();
                    // Reads m_data, the entry stored by base.SetData, when the button is pressed
                    // rather than when it was built.
                    Cl2Rc_TryBuyEquipment.SendRequest(Allevik.RcClient.Instance.Rc, m_data.id.Value, (handler, ret) =>
                    {
                        UIManager.Instance().HideProcess();
                        Window.Close();
                        if (BuyCallback != null)
                        {
                            BuyCallback();
                        }
                    });
                });
            });
        }
    }
}
