/*
 * Drives the hangar equipment screen for the vehicle currently selected in HangarController. On
 * enable it rebuilds the equipment views and slots and subscribes to slot-selection and
 * item-upgrade events, each of which triggers a full rebuild; disable removes those handlers.
 * Clicking an equipment view opens an EquipmentInfoView dialog only when the item fits the
 * selected slot's type and isn't fitted in a different slot. Per-vehicle equipment data is built
 * once and cached statically, and FadeIn moves a shared footer into this panel while FadeOut moves
 * it back.
 */
using LevelObjects;
using Allevik;
using MMO.Common.NetData;
using StaticData;
using System;
using System.Collections.Generic;
using System.Linq;
using UI.Extensions;
using UI.Navigation;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace UI.Hangar.Equipment
{
    public class EquipmentController : MonoBehaviour, ITransition
    {
        public Text m_currentVehicleName;
        public Image m_currentVehicleClass;
        public Transform m_equipmentContainer;
        public EquipmentView m_equipmentViewPrefab;
        public EquipmentInfoView m_equipmentInfoViewPrefab;

        public EquipmentSlotsView m_slots;

        public Transform m_footer;
        public Transform m_footerContainer;

        private Transform m_footerParent;

        public INavigator Navigator { get; private set; }

        /// <summary>
        /// This cache is shared by every controller for the life of the process, and nothing here
        /// removes entries, so each vehicle's set is parsed from static data only on its first
        /// request.
        /// </summary>
        private static readonly Dictionary<int, EquipmentInfoRoot> s_equipmentInfos = new Dictionary<int, EquipmentInfoRoot>();

        public static EquipmentInfoRoot GetEquipment(int vehicleId)
        {
            // Negative ids return null and are not cached. Any other id builds an
            // EquipmentInfoRoot on first use, which looks the vehicle up in StaticDb.
            if (vehicleId < 0)
                return null;

            if (!s_equipmentInfos.ContainsKey(vehicleId))
            {
                s_equipmentInfos.Add(vehicleId, new EquipmentInfoRoot(vehicleId));
            }
            return s_equipmentInfos[vehicleId];
        }

        private void OnEnable()
        {
            Debug.Log("### HangarController.CurrentVehicleId: " + HangarController.CurrentVehicleId);

            ChooseEquipment(HangarController.CurrentVehicleId);
            HangarController.onSelectSlot += OnChangeSlot;
            // Both handlers are removed in OnDisable; keeping the add and the remove paired
            // prevents duplicate rebuilds after the panel is enabled again.
            RcClient.Instance.Rc.OnChangeItemUpgrade += OnChangeItemUprgade;
        }

        private void OnDisable()
        {
            HangarController.onSelectSlot -= OnChangeSlot;
            RcClient.Instance.Rc.OnChangeItemUpgrade -= OnChangeItemUprgade;
        }

        private void OnChangeSlot(int slot)
        {
            ChooseEquipment(HangarController.CurrentVehicleId);
        }

        private void OnChangeItemUprgade(Rc2Cl_ChangeItemUpgrade upgradeChange)
        {
            ChooseEquipment(HangarController.CurrentVehicleId);
        }

        /// <summary>
        /// Rebuilds the whole screen: the vehicle name and class icon, a fresh set of equipment
        /// views whose click opens the info dialog, and the slots. The slots are filled only when
        /// the client holds an item for this vehicle.
        /// </summary>
        private void ChooseEquipment(int vehicleId)
        {
            vehicle vehicle_entry = StaticDb.Instance.vehicle[vehicleId];


            m_currentVehicleName.text = TextUtils.VehicleName(vehicleId, vehicle_entry.name.Value);
            m_currentVehicleClass.sprite = Factory.Instance.GetVehicleClassSprite(vehicle_entry);

            m_equipmentContainer.ClearContainer();
            var list = GetEquipment(vehicleId);
            m_equipmentContainer.FillContainer(list.m_equipments, m_equipmentViewPrefab, (data, view, index) =>
            {
                view.SetData(data);
                view.SetShowAction(TryToOpenEquipmentInfo);
            });

            // slots
            item item;
            if(RcClient.Instance.Rc.TryToGetVehicleItem(vehicleId, out item )){
                m_slots.FillSlots(item);
            }
        }

        void TryToOpenEquipmentInfo(EquipmentInfo equipment)
        {
            var slotView = m_slots.CurrentSlotView;
            // If the selected slot's type differs from the equipment's type, a localized warning
            // is shown and nothing opens.
            if (slotView.EquipmentType != equipment.m_type)
            {
                UI.UIManager.Instance().ShowTextDialog(LocalizedText.GetText("EQUIPMENT.WRONG_SLOT_TYPE"), 3);
                return;
            }

            item item;
            if (!RcClient.Instance.Rc.TryToGetVehicleItem(HangarController.CurrentVehicleId, out item))
                return;

            if (!RcClient.Instance.Rc.VehicleEquipmentSlots.ContainsKey(item.id.Value))
                return;

            int slot = m_slots.SelectedSlot;

            List<int> slots = RcClient.Instance.Rc.VehicleEquipmentSlots[item.id.Value];
            // The dialog is refused silently when this equipment already sits in a slot other than
            // the selected one. If it sits in the selected slot, or in no slot, the dialog opens.
            bool IsOtherEquipmentInSlots = false;
            foreach (var slotEquipmentId in slots)
            {
                if(equipment.EquipmentEntry.id.Value == slotEquipmentId)
                {
                    IsOtherEquipmentInSlots = true;
                    break;
                }
            }

            if (IsOtherEquipmentInSlots && slots[slot] != equipment.EquipmentEntry.id.Value)
            {
                return;
            }

            UIManager.Instance().ShowDialog(m_equipmentInfoViewPrefab, (EquipmentInfoView view, ModalWindow window) =>
            {
                view.Show(this, equipment, window);
                window.SetAreaClosable();
            });
        }


        public void ToNextVehicle()
        {
            HangarController.SelectedSlot = DeterminateSlot(1);
        }

        public void ToPreviousVehicle()
        {
            HangarController.SelectedSlot = DeterminateSlot(-1);
        }

        /// <summary>
        /// Steps through VehicleSlots in the given direction, wrapping around, and returns the
        /// first index whose vehicle id is positive. With four slots, a selection at 3 and
        /// direction 1, the index wraps to 0; if slot 0 holds 0, the search moves on to 1.
        /// </summary>
        private int DeterminateSlot(int direction)
        {
            int index = HangarController.SelectedSlot;
            while (true)
            {
                index += direction;
                if (index < 0)
                    index = RcClient.Instance.Rc.VehicleSlots.Count - 1;
                if (index >= RcClient.Instance.Rc.VehicleSlots.Count)
                    index = 0;
                int id = RcClient.Instance.Rc.VehicleSlots[index];
                if (id > 0)
                    return index;
            }
        }


        public void FadeInSameView()
        {
            
        }

        public void FadeIn(INavigator navigator, Transform previousPanel)
        {
            NavigationHelper.FadeIn(gameObject.transform, previousPanel);
            navigator.SetupBackNavigation(LocalizedText.GetText("SHOP.CATEGORY.STORAGE").ToUpper(), "warehouse");

            // The footer's original parent is captured only once, before its first move, so later
            // FadeIns don't overwrite it with the footer container.
            if (m_footerParent == null)
                m_footerParent = m_footer.parent;

            m_footer.SetParent(m_footerContainer);
            m_footer.SetAsFirstSibling();
        }

        public void FadeOut()
        {
            // Puts the footer back where it was. Before any FadeIn nothing has been recorded, so
            // the footer stays where it is.
            NavigationHelper.FadeOut(gameObject.transform);
            if(m_footerParent != null)
                m_footer.SetParent(m_footerParent);
        }
    }
}
