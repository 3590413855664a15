/*
 * Shows a row of equipment slots for the vehicle currently selected in the hangar. The row is
 * redrawn whenever the hangar selects a slot or the RC client reports an equipment, slot or
 * vehicle-slot change. UpdateView synchronously tints each background by slot type and hides every
 * icon and count. It then starts the WaitForSlots coroutine, which waits for the vehicle's slot
 * list and fills in icons and counts for occupied slots. Handlers are registered in Awake and
 * removed in OnDestroy, and the two lists must stay paired.
 */
using Allevik;
using StaticData;
using System.Collections;
using System.Collections.Generic;
using UI.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Hangar.Equipment
{
    public class EquipmentSlotsInfoView : MonoBehaviour
    {
        /// <summary>
        /// Parallel arrays indexed by slot position. WaitForSlots indexes the icons and counts with
        /// positions from the vehicle's slot list.
        /// </summary>
        public Image[] m_backgroundsSlots;
        public Image[] m_iconsSlots;
        public Text[] m_countsSlots;

        void Awake()
        {
            HangarController.onSelectSlot += OnChangeSlot;
            RcClient.Instance.Rc.OnEquipmentSlotChanged += OnChangeSlot;
            RcClient.Instance.Rc.OnSlotChanged += OnChangeSlot;
            RcClient.Instance.Rc.OnVehicleSlotRefreshed += OnChangeSlot;
            // Draws once right away, so the view is filled before any event fires.
            UpdateView();
        }

        void OnDestroy()
        {
            HangarController.onSelectSlot -= OnChangeSlot;
            RcClient.Instance.Rc.OnEquipmentSlotChanged -= OnChangeSlot;
            RcClient.Instance.Rc.OnSlotChanged -= OnChangeSlot;
            RcClient.Instance.Rc.OnVehicleSlotRefreshed -= OnChangeSlot;
        }

        /// <summary>
        /// Two overloads let one method name attach to events with and without an int argument. The
        /// argument is ignored and the whole view is redrawn.
        /// </summary>
        private void OnChangeSlot(int slot)
        {
            UpdateView();
        }
        private void OnChangeSlot()
        {
            UpdateView();
        }

        void UpdateView()
        {
            EquipmentInfoRoot equipment = EquipmentController.GetEquipment(HangarController.CurrentVehicleId);
            // With no equipment data for the current vehicle, the method returns early. It leaves
            // the previous drawing in place and starts no coroutine.
            if (equipment == null)
                return;
            for (int i = 0; i < m_backgroundsSlots.Length; i++)
            {
                m_backgroundsSlots[i].color = LevelObjects.Factory.Instance.GetEquipmentBackgroundColor(equipment.GetSlotType(i));
                // Assigning color also replaces alpha, so the 0.7 alpha is applied afterwards.
                m_backgroundsSlots[i].SetAlpha(0.7f);
            }
            // Icons and counts are hidden first, so slots the coroutine skips stay blank.
            foreach (var icon in m_iconsSlots)
            {
                icon.gameObject.SetActive(false);
            }

            foreach (var count in m_countsSlots)
            {
                count.gameObject.SetActive(false);
            }

            StartCoroutine(WaitForSlots());
        }

        private bool IsEmptySlot(item itemSlots, int slotNumber)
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

        IEnumerator WaitForSlots()
        {
            EquipmentInfoRoot equipment = EquipmentController.GetEquipment(HangarController.CurrentVehicleId);
            List<int> slots = RcClient.Instance.Rc.GetVehicleSlots(HangarController.CurrentVehicleId);
            // Polls GetVehicleSlots once per frame, up to about five seconds of frame time. The
            // first check happens before any wait. If the list is still null when the time runs
            // out, the coroutine ends without showing anything.
            float waitTime = 5f;
            while (slots == null)
            {
                slots = RcClient.Instance.Rc.GetVehicleSlots(HangarController.CurrentVehicleId);
                yield return null;
                if (waitTime <= 0f)
                    break;
                waitTime -= Time.deltaTime;
            }

            if (slots == null)
                yield break;

            item itemSlots;
            // Counts come from the vehicle's item record. If the record cannot be fetched, every
            // icon and count stays hidden.
            if (MMO.Client.Unity.Allevik.Rc.Instance.TryToGetVehicleItem(HangarController.CurrentVehicleId, out itemSlots))
            {
                for (int i = 0; i < slots.Count; i++)
                {
                    // A slot id of zero or less marks an unoccupied slot, which is skipped and
                    // stays hidden.
                    if (slots[i] <= 0)
                        continue;

                    m_iconsSlots[i].gameObject.SetActive(true);
                    m_countsSlots[i].gameObject.SetActive(true);

                    EquipmentInfo equip = equipment.FindEquipment(slots[i]);
                    m_iconsSlots[i].sprite = LevelObjects.Factory.Instance.GetEquipmentSprite(slots[i]);
                    // This base-count text is overwritten just below, using the same rule as
                    // EquipmentSlotView. Base 2 with stored 4 shows "2/4", and stored 1 shows "1".
                    m_countsSlots[i].text = equip.m_baseCount.ToString();

                    Utils.Tools.ItemSlot slotItem = Utils.Tools.GetItemSlotData(itemSlots, i);
                    if (slotItem.count > equip.m_baseCount)
                    {
                        m_countsSlots[i].text = equip.m_baseCount.ToString() + "/" + slotItem.count;
                    }
                    else
                    {
                        m_countsSlots[i].text = slotItem.count.ToString();
                    }
                }
            }
        }
    }
}
