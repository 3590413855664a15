/*
 * Builds a summary of equipment purchases from Rc.Instance.EquipmentBuyInfo when the component
 * first starts. It adds one row per vehicle and, inside it, one item per piece of equipment with
 * its icon, background color, name and cost text. Soft and hard prices are summed into two totals
 * shown at the bottom, and a total's panel is hidden when its sum is zero. A caller opens the
 * panel with Show, passing the modal window that OnOKClick later closes.
 */
using LevelObjects;
using MMO.Client.Unity;
using MMO.Client.Unity.Allevik;
using MMO.Common.NetData;
using MMO.Common.Operations;
using StaticData;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace UI.Hangar.Equipment
{
    public class EquipmentBuyInfoContent : MonoBehaviour
    {
        public EquipmentBuyVehicleInfoItem prefabVehicleInfo;
        public EquipmentBuyInfoItem prefabEquipmentInfo;

        public Transform vehiclesContainer;

        public Transform softView;
        public Transform hardView;

        public Text softCurrency;
        public Text hardCurrency;

        private ModalWindow m_modalWindow;

        void Start()
        {
            // This runs only once, in Start, so the purchase data must be in place before the
            // object is first enabled. With null or empty data no rows are built and both total
            // texts keep whatever the prefab holds.
            if(Rc.Instance.EquipmentBuyInfo != null && Rc.Instance.EquipmentBuyInfo.Count > 0)
            {
                int allCostSoft = 0;
                int allCostHard = 0;
                foreach(var vehicleInfo in Rc.Instance.EquipmentBuyInfo)
                {
                    EquipmentBuyVehicleInfoItem vehicleItem = Instantiate(prefabVehicleInfo);
                    vehicleItem.transform.SetParent(vehiclesContainer, false);

                    // Each outer key is used as a vehicle id into the static vehicle table. Each
                    // inner value carries an equipment id and its soft and hard prices.
                    vehicleItem.VehicleImage.sprite = Factory.Instance.GetVehicleSprite(StaticDb.Instance.vehicle[vehicleInfo.Key]);

                    foreach (var equipment in vehicleInfo.Value)
                    {
                        EquipmentBuyInfoItem equipmentItem = Instantiate(prefabEquipmentInfo);
                        equipmentItem.transform.SetParent(vehicleItem.EquipmentsContainer, false);

                        // Soft 100 and hard 5 give "-100" and "-5", each in its own color tag, on
                        // two lines joined by CRLF. Only hard 5 gives a single line with no
                        // leading break, and zero prices leave the text empty.
                        string currency = string.Empty;
                        if(equipment.Value.m_price_soft > 0)
                        {
                            currency += "<color=#FFFFFF>-" + equipment.Value.m_price_soft + "</color>";
                            allCostSoft += equipment.Value.m_price_soft;
                        }
                        if (equipment.Value.m_price_hard > 0)
                        {
                            if (currency.Length > 0){
                                currency += "\r\n" + "<color=#FFFDAB>-" + equipment.Value.m_price_hard + "</color>";
                            }else{
                                currency += "<color=#FFFDAB>-" + equipment.Value.m_price_hard + "</color>";
                            }
                            allCostHard += equipment.Value.m_price_hard;
                        }

                        equipmentItem.EquipmentBuyPrice.text = currency;


                        // The color goes to the Image on the icon's parent, so the prefab must
                        // place EquipmentImage under an object that has an Image component.
                        equipmentItem.EquipmentImage.transform.parent.GetComponent<Image>().color = Factory.Instance.GetEquipmentBackgroundColor(StaticDb.Instance.equipment_entry[equipment.Value.m_id]);
                        equipmentItem.EquipmentImage.sprite = Factory.Instance.GetEquipmentSprite(equipment.Value.m_id);
                        equipmentItem.EquipmentName.text = TextUtils.EquipmentName(StaticDb.Instance.equipment_entry[equipment.Value.m_id]);
                    }
                }

                softCurrency.text = allCostSoft.ToString();
                hardCurrency.text = allCostHard.ToString();

                // Totals of zero or less hide the matching currency view; with soft 0 and hard 10,
                // only the hard view stays visible.
                if (allCostSoft <= 0)
                {
                    softView.gameObject.SetActive(false);
                }

                if (allCostHard <= 0)
                {
                    hardView.gameObject.SetActive(false);
                }
            }
        }

        public void Show(ModalWindow window)
        {
            gameObject.SetActive(true);
            m_modalWindow = window;
        }

        public void OnOKClick()
        {
            // Nothing happens if Show was never called.
            if(m_modalWindow != null)
            {
                m_modalWindow.Close();
            }
        }
    }
}
