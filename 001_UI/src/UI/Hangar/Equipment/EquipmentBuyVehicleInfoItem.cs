/*
 * Holds a vehicle's image and the container that the purchase summary adds equipment items to.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Hangar.Equipment
{
    public class EquipmentBuyVehicleInfoItem : MonoBehaviour
    {
        public Image VehicleImage;
        public Transform EquipmentsContainer;

        void Start()
        {
        }
    }
}
