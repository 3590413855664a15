/*
 * Row view for one vehicle in the respawn selector. It sets the class and vehicle icons, the
 * localized class name and the level, and dims and disables the button when the vehicle is not
 * equipped.
 */
using UnityEngine;
using UnityEngine.UI;
using Core;
using StaticData;
using LevelObjects;

namespace UI
{
	public class VehicleRespawnSlot : UIView<StaticData.vehicle>
	{
		public Image m_classIcon;
		public Image m_vehicleIcon;

		public Text m_nameText;
		public Text m_levelText;

		public Button m_slotButton;
		public Transform m_selectedContent;

		public override void SetData(vehicle data)
		{
			base.SetData(data);

			if (!MMO.Client.Unity.Allevik.Rc.Instance.HasVehicleEquiped(data.id.Value))
            {
                // A CanvasGroup at 0.3 alpha dims the slot, and the button is made non-interactive
                // so the vehicle cannot be chosen.
                CanvasGroup canvasGroup = gameObject.AddComponent<CanvasGroup>();
                canvasGroup.alpha = 0.3f;
                m_slotButton.interactable = false;
            }

			m_classIcon.sprite = Factory.Instance.GetVehicleClassSprite(data);
			m_vehicleIcon.sprite = Factory.Instance.GetVehicleSprite(data);

			// The key is built from the class value; for example, class 2 looks up
			// "VEHICLE.TYPE_2" and shows it in upper case.
			m_nameText.text = LocalizedText.GetText("VEHICLE.TYPE_" + data.vehicle_class.Value).ToUpper();
			m_levelText.text = string.Format("{0} {1}", LocalizedText.GetText("LABLE.VEHICLE_LIST.LEVEL"), data.level.Value);
		}
	}
}
