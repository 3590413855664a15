/*
 * Shows one collection's title entry, either with its name and vehicle icon or with a
 * work-in-progress placeholder, and opens the collection's detail panel on request.
 */
using LevelObjects;
using UI.Navigation;
using UnityEngine;
using UnityEngine.UI;

namespace UI {

	public class CollectionTitleView : UIView<ColletionInfo> {

		public Image m_collectionIcon;
		public Text m_collectionName;
		public Image m_representationVehicleIcon;
		
		public Transform m_normalContainer;
		public Transform m_wipContainer;
		
		public CollectionViewContoller m_collectionViewController;
		public INavigator m_navigator;

		public override void SetData(ColletionInfo data) {
			base.SetData(data);
			
			if (m_data == null) {
				m_normalContainer.gameObject.SetActive(false);
				m_wipContainer.gameObject.SetActive(true);
			} else {
				m_collectionName.text = data.m_name.ToUpper();
				// When the title vehicle is not in the static vehicle table, the icon keeps
				// whatever sprite it had before.
				if (!StaticDb.Instance.vehicle.ContainsKey(data.m_titleVehicle)) {
					return;
				}
				m_representationVehicleIcon.sprite = Factory.Instance.GetVehicleSprite(StaticDb.Instance.vehicle[data.m_titleVehicle]);
			}
		}

		public void OnOpenCollection() {
			// The detail controller's OnEnable fill reads this data, so it is set before the panel
			// is opened.
			m_collectionViewController.SetData(m_data);
			m_navigator.SetPanelHeaderName(m_collectionViewController.gameObject, m_data.m_name.ToUpper());
			m_navigator.OpenPanel(m_collectionViewController.gameObject);
		}
	}
}
