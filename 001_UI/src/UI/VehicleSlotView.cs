/*
 * Drives one vehicle slot, switching among buy, vehicle, empty and locked content and showing an
 * attention marker. Show and Hide toggle the locked overlay and add or remove an OnItemsRefreshed
 * handler, through which Refresh recomputes the marker for the last vehicle passed to ShowVehicle.
 */
using System.Linq;
using MMO.Client.Unity;
using StaticData;
using UI.Animations;
using UI.Extensions;
using UI.Hangar.Equipment;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace UI
{
    public class VehicleSlotView : MonoBehaviour
    {
        public Transform m_buyContent;
        public Transform m_vehicleContent;
        public Transform m_emptyContent;
        public Transform m_lockedContent;
        public Transform m_selectContent;
    
        public Button m_buyButton;

        public Image m_moneyIcon;
        public Image m_coinsIcon;


        public Text m_priceText;

        public GameObject m_vehicleInfoView;
        public GameObject m_attention;

        private CanvasGroup m_canvasGroup;
        private StaticData.vehicle m_vehicle;

        /// <summary>
        /// Starts with no vehicle and the marker hidden, so Refresh does nothing until ShowVehicle
        /// runs.
        /// </summary>
        void Awake()
        {
            m_canvasGroup = GetComponent<CanvasGroup>();
            m_attention.SetActive(false);
            m_vehicle = null;
        }

        /// <summary>
        /// Show may run again on a shown slot; the OnItemsRefreshed subscription is still added
        /// once, and Hide removes it.
        /// </summary>
        public void Show()
        {
            m_lockedContent.gameObject.SetActive(false);
            Allevik.RcClient.Instance.Rc.OnItemsRefreshed -= Refresh;
            Allevik.RcClient.Instance.Rc.OnItemsRefreshed += Refresh;
        }

        public void Hide()
        {
            Allevik.RcClient.Instance.Rc.OnItemsRefreshed -= Refresh;
            m_lockedContent.gameObject.SetActive(true);
        }

        /// <summary>
        /// money true shows the money icon, false the coins icon; count is formatted as the price.
        /// </summary>
        public void ShowBuy(bool money, int count)
        {
            m_buyContent.gameObject.SetActive(true);
            // The vehicle content's parent is hidden here, matching ShowVehicle, which shows that
            // parent rather than the content itself.
            m_vehicleContent.parent.gameObject.SetActive(false);
            m_emptyContent.gameObject.SetActive(false);
            m_attention.SetActive(false);
            m_moneyIcon.gameObject.SetActive(money);
            m_coinsIcon.gameObject.SetActive(!money);
            m_priceText.text = TextUtils.MoneyFormat(count);
        }

        public void ShowVehicle(StaticData.vehicle vehicle)
        {
            // A null vehicle switches to the empty state and returns before anything is stored.
            if (vehicle == null)
            {
                m_emptyContent.gameObject.SetActive(true);
                m_buyContent.gameObject.SetActive(false);
                m_vehicleContent.parent.gameObject.SetActive(false);
                m_attention.SetActive(false);
                return;
            }

            m_vehicle = vehicle;
            m_attention.SetActive(IsAttention(vehicle));

            m_emptyContent.gameObject.SetActive(false);
            m_vehicleContent.parent.gameObject.SetActive(true);
            
            // Emptying the container first leaves a single short info view after repeated calls.
            m_vehicleContent.transform.ClearContainer();
            m_vehicleContent.transform.AddToContainer<StaticData.vehicle, VehicleInfoShortView>(vehicle, m_vehicleInfoView,(vehicleData, view)=>
            { 
                view.SetData(vehicleData);
            });
        }

        /// <summary>
        /// Runs on each item refresh while subscribed; with no vehicle shown there is nothing to
        /// evaluate.
        /// </summary>
        private void Refresh()
        {
            if (m_vehicle != null && m_attention != null)
                m_attention.SetActive(IsAttention(m_vehicle));
        }

        /// <summary>
        /// Finds the first owned item whose vehicle_id matches, then checks equipment slots 1 to 3
        /// in order; the first slot with a positive type decides, returning true when its count is
        /// below that equipment's m_baseCount. E.g. slot 1 empty and slot 2 of type 5 with count 1
        /// and base count 3 gives true, and slot 3 is never read. With no item or no filled slot,
        /// the marker shows when HasVehicleEquiped returns false for the vehicle.
        /// </summary>
        private bool IsAttention(StaticData.vehicle vehicle)
        {
            var equipment = EquipmentController.GetEquipment(vehicle.id.Value);
            var item = Allevik.RcClient.Instance.Rc.Items.FirstOrDefault(it => it.vehicle_id.Value == vehicle.id.Value);

            if (item != null)
            {
                for (int i = 0; i < 3; i++)
                {
                    switch (i)
                    {
                        case 0:
                            if (!item.eq_slot1_type.IsNull && item.eq_slot1_type.Value > 0)
                            {
                                EquipmentInfo info = equipment.FindEquipment(item.eq_slot1_type.Value);
                                return item.eq_slot1_count.Value < info.m_baseCount;
                            }
                            break;
                        case 1:
                            if (!item.eq_slot2_type.IsNull && item.eq_slot2_type.Value > 0)
                            {
                                EquipmentInfo info = equipment.FindEquipment(item.eq_slot2_type.Value);
                                return item.eq_slot2_count.Value < info.m_baseCount;
                            }
                            break;
                        case 2:
                            if (!item.eq_slot3_type.IsNull && item.eq_slot3_type.Value > 0)
                            {
                                EquipmentInfo info = equipment.FindEquipment(item.eq_slot3_type.Value);
                                return item.eq_slot3_count.Value < info.m_baseCount;
                            }
                            break;
                        case 3:
                            if (!item.eq_slot4_type.IsNull && item.eq_slot4_type.Value > 0)
                            {
                                EquipmentInfo info = equipment.FindEquipment(item.eq_slot4_type.Value);
                                return item.eq_slot4_count.Value < info.m_baseCount;
                            }
                            break;
                    }
                }
            }
            return !Allevik.RcClient.Instance.Rc.HasVehicleEquiped(vehicle.id.Value);
        }
    }
}
