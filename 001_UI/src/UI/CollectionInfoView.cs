/*
 * Fills a modal panel with a collection's name, its trio icon and up to three colour bonus rows,
 * and wires the back button to close the window passed in.
 */
using UI.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace UI {
	public class CollectionInfoView : MonoBehaviour {

		public Text m_collectionName;
		public Button m_backButton;
		public Transform m_setCollectionText;
		public Image m_trioIcon;
		public CollectionBonusInfoView m_redBonus;
		public CollectionBonusInfoView m_blueBonus;
		public CollectionBonusInfoView m_greenBonus;

		private ModalWindow m_modalWindow;
		
		/// <summary>
		/// Works like Setup but first hides the set-collection text, which Setup itself never shows
		/// again.
		/// </summary>
		public void ShowCurrentBonus(ColletionInfo colletionInfo, CollectionViewContoller controller, ModalWindow window) {
			m_setCollectionText.gameObject.SetActive(false);
			Setup(colletionInfo, controller, window);
		}

		public void Setup(ColletionInfo colletionInfo, CollectionViewContoller controller, ModalWindow window) {
			m_collectionName.text = colletionInfo.m_name;
			m_trioIcon.sprite = controller.GetCollectionTrioSprite(colletionInfo.m_representationIconName);

			// All three rows are hidden first, so rows left from an earlier Setup call disappear
			// when the new data lacks that colour key.
			m_redBonus.gameObject.SetActive(false);
			m_blueBonus.gameObject.SetActive(false);
			m_greenBonus.gameObject.SetActive(false);
			
			if(colletionInfo.m_collections.ContainsKey("red")) {
				m_redBonus.SetData(colletionInfo.m_collections["red"]);
				m_redBonus.gameObject.SetActive(true);
			}
			if(colletionInfo.m_collections.ContainsKey("blue")) {
				m_blueBonus.SetData(colletionInfo.m_collections["blue"]);
				m_blueBonus.gameObject.SetActive(true);
			}
			if(colletionInfo.m_collections.ContainsKey("green")) {
				m_greenBonus.SetData(colletionInfo.m_collections["green"]);
				m_greenBonus.gameObject.SetActive(true);
			}
			
			m_modalWindow = window;
			// Clearing first keeps repeated Setup calls from stacking several close handlers on
			// the button.
			m_backButton.onClick.RemoveAllListeners();
			m_backButton.onClick.AddListener(() => {
				m_modalWindow.Close();
			});
		}
	}
}
