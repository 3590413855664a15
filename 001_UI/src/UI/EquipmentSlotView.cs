/*
 * Drives one equipment slot in the UI by switching which of its content groups is visible: buy,
 * equipment, empty, and a locked overlay. SetType tints the empty, buy and locked backgrounds from
 * per-type color tables and records the type. ShowBuy and the two ShowEquipment overloads each
 * activate one group and fill it. The equipment overloads get the background color and icon from
 * LevelObjects.Factory.Instance. The three-argument overload also reads the slot's stored count
 * from the item's slot data to build the count label.
 */
using UI.Hangar.Equipment;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace UI
{
    public class EquipmentSlotView : MonoBehaviour
    {
        public Transform m_buyContent;
        public Transform m_equipmentContent;
        public Transform m_emptyContent;
        public Transform m_lockedContent;
        public Transform m_selectContent;
        public Button m_buyButton;
        public Image m_moneyIcon;
        public Image m_coinsIcon;
        public Text m_priceText;
        public Image m_equipmentBackgroundColor;
        public Image m_equipmentIcon;
        public Text m_equipmentCount;
        public Image m_buyBackgroundColor;
        public Image m_emptyBackgroundColor;
        public Image m_lockedBackgroundColor;

        /// <summary>
        /// Per-type color tables searched in order. Only the first entry whose m_type matches is
        /// used, and a type with no entry leaves the current background color unchanged.
        /// </summary>
        public EquipmentColor[] m_emptySlotColors;
        public EquipmentColor[] m_normalSlotColors;

        public EquipmentType EquipmentType { get; private set; }
        public EquipmentInfo EquipmentInfo { get; private set; }

        public void SetType(EquipmentType type)
        {
            foreach (var empytColor in m_emptySlotColors)
            {
                if (empytColor.m_type == type)
                {
                    m_emptyBackgroundColor.color = empytColor.m_color;
                    break;
                }
            }
            // The buy and locked backgrounds take the same color from the normal table.
            foreach (var normalColor in m_normalSlotColors)
            {
                if (normalColor.m_type == type)
                {
                    m_buyBackgroundColor.color = normalColor.m_color;
                    m_lockedBackgroundColor.color = normalColor.m_color;
                    break;
                }
            }
            // Recorded even when neither table had a matching entry.
            EquipmentType = type;
        }

        /// <summary>
        /// Show and Hide only toggle the locked overlay: Show deactivates it and Hide activates it.
        /// The buy, equipment and empty groups are left as they were.
        /// </summary>
        public void Show()
        {
            m_lockedContent.gameObject.SetActive(false);
        }

        public void Hide()
        {
            m_lockedContent.gameObject.SetActive(true);
        }

        /// <summary>
        /// money picks the currency icon, with true for m_moneyIcon and false for m_coinsIcon.
        /// count is the price, and TextUtils.MoneyFormat turns it into the label text.
        /// </summary>
        public void ShowBuy(bool money, int count)
        {
            m_buyContent.gameObject.SetActive(true);
            m_equipmentContent.gameObject.SetActive(false);
            m_emptyContent.gameObject.SetActive(false);
            m_moneyIcon.gameObject.SetActive(money);
            m_coinsIcon.gameObject.SetActive(!money);
            m_priceText.text = TextUtils.MoneyFormat(count);
        }

        public void ShowEquipment(EquipmentInfo equipment)
        {
            // A null equipment shows the empty group and returns before EquipmentInfo is assigned,
            // so the property keeps whatever equipment was shown before.
            if (equipment == null)
            {
                m_emptyContent.gameObject.SetActive(true);
                m_buyContent.gameObject.SetActive(false);
                m_equipmentContent.gameObject.SetActive(false);
                return;
            }
            m_emptyContent.gameObject.SetActive(false);
            m_buyContent.gameObject.SetActive(false);
            m_equipmentContent.gameObject.SetActive(true);
            m_equipmentBackgroundColor.color = LevelObjects.Factory.Instance.GetEquipmentBackgroundColor(equipment.m_type);
            m_equipmentIcon.sprite = LevelObjects.Factory.Instance.GetEquipmentSprite(equipment.EquipmentEntry);
            // This overload shows only the base count. The three-argument overload compares the
            // base count against the slot's stored count.
            m_equipmentCount.text = equipment.m_baseCount.ToString();
            EquipmentInfo = equipment;
        }

        private bool IsEmptySlot(StaticData.item itemSlots, int slotNumber)
        {
            int itemType = -1;

            switch (slotNumber)
            {
                case 0:
                    itemType = itemSlots.eq_slot1_type.GetValOrDefault(-1);
                    break;
                case 1:
                    itemType = itemSlots.eq_slot2_type.GetValOrDefault(-1);
                    break;
                case 2:
                    itemType = itemSlots.eq_slot3_type.GetValOrDefault(-1);
                    break;
                case 3:
                    itemType = itemSlots.eq_slot4_type.GetValOrDefault(-1);
                    break;
            }
            if (itemType < 0)
            {
                return true;
            }

            return false;
        }

        public void ShowEquipment(EquipmentInfo equipment, StaticData.item itemSlots, int slotNumber)
        {
            if (equipment == null)
            {
                m_emptyContent.gameObject.SetActive(true);
                m_buyContent.gameObject.SetActive(false);
                m_equipmentContent.gameObject.SetActive(false);
                return;
            }

            // Gets the stored data for this slot position from the item record, which supplies the
            // count used in the label below.
            Tools.ItemSlot slotItem = Tools.GetItemSlotData(itemSlots, slotNumber);

            m_emptyContent.gameObject.SetActive(false);
            m_buyContent.gameObject.SetActive(false);
            m_equipmentContent.gameObject.SetActive(true);
            m_equipmentBackgroundColor.color = LevelObjects.Factory.Instance.GetEquipmentBackgroundColor(equipment.m_type);
            m_equipmentIcon.sprite = LevelObjects.Factory.Instance.GetEquipmentSprite(equipment.EquipmentEntry);

            // The label shows both numbers, base first, only when the stored count is greater.
            // Base 3 with stored 5 gives "3/5". Stored 3 or stored 2 with base 3 gives just the
            // stored number, "3" or "2".
            if (slotItem.count > equipment.m_baseCount)
            {
                m_equipmentCount.text = equipment.m_baseCount.ToString() + "/" + slotItem.count;
            }
            else
            {
                m_equipmentCount.text = slotItem.count.ToString();
            }

            EquipmentInfo = equipment;
        }
    }
}
