/*
 * Holds the icon, name and price text that the purchase summary fills for one equipment item.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Hangar.Equipment
{
    public class EquipmentBuyInfoItem : MonoBehaviour
    {
        public Image EquipmentImage;
        public Text EquipmentName;
        public Text EquipmentBuyPrice;

        void Start()
        {
        }
    }
}
