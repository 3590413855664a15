/*
 * Drives one vehicle tile in a list grouped by level. SetData marks the tile as selected when the
 * vehicle sits in one of the player's vehicle slots. It also fills the icons, name and level, then
 * shows a price only if the player owns no item for that vehicle. ShowLikeNextGroup and
 * ShowLikeLockedGroup restyle the tile afterwards and hide the price. They read m_data, so they
 * must run after SetData; calling SetData again would turn the price back on.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Allevik;

namespace UI {
    public class VehicleLevelGroupInfoView : UIView<StaticData.vehicle> {
        public Transform m_selectedContent;
        public Transform m_normalContainer;
        public Transform m_lockedContainer;
        public Transform m_priceContent;
        public Transform m_coinsIcon;
        public Transform m_moneyIcon;
        public Text m_priceText;
        public Text m_normalNameText;
        public Text m_normalLevelText;
        public Transform m_lockedLevelContainer;
        public Text m_lockedLevelText;
        public Image m_classIcon;
        public Image m_infoIcon; 
        public Image m_vehicleIcon;
        public Text m_lockedNameText;
        public Button m_infoButton;
        public Material m_grayScaleEffect;

        public override void SetData (StaticData.vehicle data) {
            base.SetData (data); 

            CheckSelected();
            m_vehicleIcon.sprite = LevelObjects.Factory.Instance.GetVehicleSprite(m_data);
            m_classIcon.sprite = LevelObjects.Factory.Instance.GetVehicleClassSprite(m_data);
            m_normalNameText.text = Utils.TextUtils.VehicleName(data.id.Value, data.name.Value).ToUpper();
            m_normalLevelText.text = LevelText ();
				
            CheckForPrice();					
        }

		void CheckForPrice () 
		{
			// Linear scan of the player's items for one whose vehicle id equals this vehicle's id.
			bool itemFind = false;

			foreach(var item in RcClient.Instance.Rc.Items) 
			{
				// Items without a vehicle id can never match, so they are skipped.
				if (item.vehicle_id.IsNull)
					continue;

				if (item.vehicle_id.Value == m_data.id.Value) 
				{
					itemFind = true;
					break;
				}
			}

			// An owned vehicle needs no price, so the price block is hidden and nothing else
			// changes.
			if (itemFind) 
			{
				m_priceContent.gameObject.SetActive (false);
				return;
			}

			m_priceContent.gameObject.SetActive (true);

			// The larger of the two prices picks the currency. For example, gold 500 and money 0
			// shows the coins icon with 500. On a tie, such as both 0, the money icon and money
			// price are shown.
			bool isCoindPrice = m_data.gold_price.Value > m_data.money_price.Value;		

			if (isCoindPrice) 
			{
				m_coinsIcon.gameObject.SetActive(true);
    				m_moneyIcon.gameObject.SetActive(false);
				m_priceText.text = Utils.TextUtils.MoneyFormat(m_data.gold_price.Value);
			}
			else 
			{             
				m_coinsIcon.gameObject.SetActive(false);
    				m_moneyIcon.gameObject.SetActive(true);		
				m_priceText.text = Utils.TextUtils.MoneyFormat(m_data.money_price.Value); 
			}
		}

        public virtual void ShowLikeNextGroup() {
            m_priceContent.gameObject.SetActive (false);
            m_normalLevelText.gameObject.SetActive(false);
            m_lockedLevelContainer.gameObject.SetActive(true);
            m_lockedLevelText.text = LevelText ();
            // All click listeners are dropped, so the info button does nothing on this tile until
            // someone adds listeners again.
            m_infoButton.onClick.RemoveAllListeners();
            // The gray material is put on the class, info and vehicle icons to show the group as
            // not yet reachable.
            m_classIcon.material = m_grayScaleEffect;
            m_infoIcon.material = m_grayScaleEffect; 
            m_vehicleIcon.material = m_grayScaleEffect;
        }

        public virtual void ShowLikeLockedGroup() {
            // Unlike ShowLikeNextGroup, this swaps the whole normal container for the locked one
            // and keeps the info button's listeners and icon materials.
            m_priceContent.gameObject.SetActive (false);
            m_normalContainer.gameObject.SetActive(false);
            m_lockedContainer.gameObject.SetActive(true);
            m_lockedLevelContainer.gameObject.SetActive(true);
            m_lockedLevelText.text = LevelText ();
            m_lockedNameText.text = Utils.TextUtils.VehicleName(m_data.id.Value, m_data.name.Value).ToUpper();
        }

        void CheckSelected() {
            // The tile counts as selected when any vehicle slot holds this vehicle's id.
            m_selectedContent.gameObject.SetActive(RcClient.Instance.Rc.VehicleSlots.Any(vehicleSlot =>
                vehicleSlot == m_data.id.Value));
        }

        string LevelText() {
            // The level number and the label in upper case, e.g. "3 " plus the uppercased label.
            // The short view uses lower case instead.
            return m_data.level.Value.ToString() + " " + LocalizedText.GetText("LABLE.VEHICLE_LIST.LEVEL").ToUpper();
        }
    }
}
