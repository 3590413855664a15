/*
 * Defines the collection data record and the collections panel. The panel slides in, builds one
 * tab per collection group and fills the content area with the collections of the selected tab.
 * The selected tab index is stored in PlayerPrefs so the panel reopens on the last tab. ShowPanel
 * fixes the order: data is loaded first, then the tabs are built, then a tab is selected.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using MMO.Common;
using UI.Animations;
using UI.Extensions;
using UI.Navigation;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UI {
	public class ColletionInfo {
		public string m_name;
		public int m_titleVehicle;
		public string m_prefabName;

		public string m_representationIconName;

		/// <summary>
		/// Keyed by colour name: the info view looks up the "red", "blue" and "green" entries, and
		/// the detail controller reads vehicle ids and slots from every value.
		/// </summary>
		public Dictionary<string, StaticData.vehicle_collections> m_collections;
	}

	public partial class
	CollectionsController : MonoBehaviour, IDeepPanelMember, ITransition {
		
		private const int c_minCollections = 6;
		
		public CanvasGroup m_deepPanelBackground;
		public CanvasGroup m_canvasGroup;

		public GameObject m_tabPrefab;
		public GameObject m_collectionPrefab;

		public Transform m_tabsContainer;
		public Transform m_collectionContainer;
		public CanvasGroup m_collectionCanvasGroupContainer;
		public CollectionViewContoller m_collectionViewController;

		private Dictionary<string, List<ColletionInfo> > m_collectionGroups;
		private Dictionary<int, List<StaticData.vehicle_collections>> m_collectionsGroupCollection;

		private TabView[] m_tabs;

		private int m_currentTab = 0;
		private RectTransform m_rectTransform;
		
		public int SelectedTab {
			get { return PlayerPrefs.GetInt("SELECTED_COLLECTION_TAB", 0); }
			set { 
				PlayerPrefs.SetInt("SELECTED_COLLECTION_TAB", value);
				PlayerPrefs.Save();
			}
		}

		public float m_animationTime = 0.35f;
		public Ease m_easeType = Ease.InOutBack;

		public INavigator Navigator { get; private set; }
		public CanvasGroup DeepPanelBackground { 
			get { return m_deepPanelBackground; } 
		}
		
		public void FadeInSameView() {
		}
		
		public void FadeIn(INavigator navigator, Transform previousPanel) {
			Navigator = navigator;
			
			gameObject.SetActive(true);

			if (m_rectTransform == null) {
				m_rectTransform = GetComponent<RectTransform>();
			}
			
			// The panel starts one panel width to the left and slides to x = 0.
			m_rectTransform.anchoredPosition = new Vector2(-m_rectTransform.rect.width, 0);
			m_rectTransform.DOAnchorPosX(0, m_animationTime).SetEase(m_easeType);
			StartCoroutine(ShowPanel(previousPanel));
		}

		public void FadeOut() {
			m_collectionContainer.ClearContainer();
			// The panel slides down by its own height and deactivates only after the tween, while
			// the background is hidden at once.
			m_rectTransform.DOAnchorPosY(-m_rectTransform.rect.height, m_animationTime).SetEase(m_easeType).OnComplete(()=>{
				gameObject.SetActive(false);	
			});
			m_deepPanelBackground.gameObject.SetActive(false);

		}

		private IEnumerator ShowPanel(Transform previousPanel) {

			// FillTabs reads m_collectionGroups, so InitData has to finish first.
			yield return StartCoroutine(InitData());
			yield return null;
			FillTabs();
			yield return null;
			StartCoroutine(SelectTab(SelectedTab));
			m_deepPanelBackground.gameObject.SetActive(true);
			m_canvasGroup.DOFade(1f, m_animationTime).SetEase(m_easeType);
		}

		private void FillTabs() {
			m_tabsContainer.ClearContainer();
			
			m_tabs = new TabView[m_collectionGroups.Count];
			int i = 0;
			foreach(var vehicleGroup in m_collectionGroups) {
				var tab = Instantiate(m_tabPrefab);
				tab.transform.SetParent(m_tabsContainer, false);
				m_tabs[i] = tab.gameObject.GetComponent<TabView>();
				var view = m_tabs[i];
				view.SetText(vehicleGroup.Key.ToUpper());
				// The index is copied so each tab handler selects its own index rather than the
				// loop's final value.
				int tabIndex = i;
				view.ClearAndSetHandler(() => {
					StartCoroutine(SelectTab(tabIndex));
				});
				i++;
			}
		}

		private IEnumerator SelectTab(int iTab) {
			yield return null;
			// A stored index of 7 with five tabs becomes 4. With no groups nothing matches below,
			// and the coroutine stops before touching the content.
			iTab = Mathf.Clamp(iTab, 0, m_tabs.Length - 1);
			SelectedTab = iTab;
			m_currentTab = iTab;
			
			foreach(var tab in m_tabs) tab.Deselect();
			yield return null;
			List<ColletionInfo> collections = null;
			int currentTab = 0;
			// A dictionary has no index, so this walks it in the same enumeration order FillTabs
			// used, which matches tab positions to groups.
			foreach(var vehicleGroup in m_collectionGroups) {
				if(m_currentTab == currentTab) {
					m_tabs[currentTab].Select();
					collections = vehicleGroup.Value;
					break;
				}
				currentTab++;
			}
			yield return null;
			if(collections == null) yield break;
			UIAnimationHelper.SmoothChangeContainerContent(m_collectionCanvasGroupContainer, m_animationTime * 0.5f, Ease.InOutCubic, new Vector2(0.0f, 1.0f), 
				()=> { StartCoroutine(FillCurrentContainer(collections)); });
		}

		public static string CollectionName(int collectionId) {
			return LocalizedText.GetText("COLLECTIONS.GROUP_" + collectionId);
		}

		public static string CollectionGroupName(string collectionGroupId) {
			return LocalizedText.GetText("COLLECTIONS.GROUP_" + collectionGroupId);
		}
	}
}
