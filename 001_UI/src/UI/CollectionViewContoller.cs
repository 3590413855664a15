/*
 * Builds the detail view of one collection. SetData maps each vehicle id to a named slot, and each
 * time the component is enabled a coroutine clones the layout template named by the collection,
 * spawns one vehicle entry per mapped slot and fades the slots in. Each entry is styled by
 * comparing the vehicle's level group with the player's, and both are found by walking the static
 * level-range tables. The class also acts as a navigator panel through its fade methods and opens
 * the bonus and vehicle info dialogs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Allevik;
using UI.Animations;
using UI.Controls;
using UI.Extensions;
using UI.Navigation;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UI {
	public class CollectionViewContoller : MonoBehaviour, IDeepPanelMember, ITransition {
		public DeepPanel m_deepPanel;
		public Transform m_loadingContainer;
		public CanvasGroup m_slotsCanvasGroup;

		public CollectionEntryView m_vehiclePrefab;
		public VehicleInfoView m_tankInfoPrefab;
		public CollectionInfoView m_collectionInfoPrefab;

		public CollectionKeeper[] m_collectionTemplates;

		public Sprite[] m_collectionTrioSprites;
		public Vector2 m_zoomBoundaries = new Vector2(.5f, 1.7f);
	
		private ColletionInfo m_data;
		private Dictionary<int, string> m_vehicleSlots;
		private Dictionary<int, int> m_vehicleGroups;

		public CanvasGroup DeepPanelBackground {
			get { return m_deepPanel.m_canvasGroup; }
		}

		public INavigator Navigator { get; private set; }

		private int PlayerLevel {
			get {
				// Keeps the key of the last levelup entry, in enumeration order, whose xp
				// threshold the player has reached, with key 1 as the fallback. With thresholds of
				// 0, 100 and 250 and 180 xp, it picks the 100 entry.
				long levelId = 1L;
				foreach (var levelData in StaticDb.Instance.levelup) {
					if (RcClient.Instance.Rc.Xp >= levelData.Value.xp.Value) {
						levelId = levelData.Key;
					}
				}
				return StaticDb.Instance.levelup[levelId].id.Value;
			}
		}

		private int PlayerGroup {
			get {
				int group = 0;
				var level = PlayerLevel;
				foreach (var grupVehicleData in StaticDb.Instance.vehicle_group) {
					int low_level = grupVehicleData.Value.low_level.Value;
					int high_level = grupVehicleData.Value.high_level.Value;

					// Returns the index of the first group whose range holds the level, and if
					// none matches the result equals the number of groups.
					if (level >= low_level && level <= high_level) {
						break;
					}
					group++;
				}

				return group;
			}
		}

		private Dictionary<int, int> VehicleGroups {
			get {
				// The map is cached after the first read. A vehicle whose level lies in no group
				// range gets no entry, and a repeated vehicle id makes Add throw.
				if (m_vehicleGroups == null) {
					m_vehicleGroups = new Dictionary<int, int>();
					foreach (var vehicleData in StaticDb.Instance.vehicle) {
						var vehicle = vehicleData.Value;
						int vehicle_level = vehicle.level.Value;

						int group = 0;
						foreach (var groupVehicleData in StaticDb.Instance.vehicle_group) {
							int low_level = groupVehicleData.Value.low_level.Value;
							int high_level = groupVehicleData.Value.high_level.Value;

							if (vehicle_level >= low_level && vehicle_level <= high_level) {
								m_vehicleGroups.Add(vehicle.id.Value, group);
								break;
							}
							group++;
						}
					}
				}

				return m_vehicleGroups;
			}
		}

		public void SetData(ColletionInfo info) {
			m_data = info;

			// The slots text is split on ';' and the four vehicle ids take its first four parts in
			// order, so "a;b;c;d" puts vehicle_id3 in slot c. Fewer than four parts makes the
			// indexing throw. When a vehicle appears in several collections, the first slot it got
			// is kept.
			m_vehicleSlots = new Dictionary<int, string>();
			foreach (var collection in m_data.m_collections) {
				var vehicleConfig = collection.Value;
				List<string> slots = ParseSlots(vehicleConfig.slots.Value);

				if (!m_vehicleSlots.ContainsKey(vehicleConfig.vehicle_id1.Value)) {
					m_vehicleSlots.Add(vehicleConfig.vehicle_id1.Value, slots[0]);
				}
				if (!m_vehicleSlots.ContainsKey(vehicleConfig.vehicle_id2.Value)) {
					m_vehicleSlots.Add(vehicleConfig.vehicle_id2.Value, slots[1]);
				}
				if (!m_vehicleSlots.ContainsKey(vehicleConfig.vehicle_id3.Value)) {
					m_vehicleSlots.Add(vehicleConfig.vehicle_id3.Value, slots[2]);
				}
				if (!m_vehicleSlots.ContainsKey(vehicleConfig.vehicle_id4.Value)) {
					m_vehicleSlots.Add(vehicleConfig.vehicle_id4.Value, slots[3]);
				}
			}
		}

		private List<string> ParseSlots(string rawSlots) {
			List<string> result = new List<string>();
			// StringSplitOptions.None keeps empty parts, so "a;;c;d" still yields four names, one
			// of them empty.
			string[] slotNames = rawSlots.Split(new string[] {";"}, StringSplitOptions.None);

			result.AddRange(slotNames);

			return result;
		}

		public void FadeInSameView() {
		}

		public void FadeIn(INavigator navigator, Transform previousPanel) {
			Navigator = navigator;
			NavigationHelper.FadeIn(transform, previousPanel, m_deepPanel.transform);
		}

		public void FadeOut() {
			NavigationHelper.FadeOut(transform, m_deepPanel.transform);
		}
	
		private void OnEnable() {
			// The loading indicator stays visible and the slots stay transparent until the fade at
			// the end of FillView completes.
			m_loadingContainer.gameObject.SetActive(true);
			m_slotsCanvasGroup.alpha = 0f;
			StartCoroutine(FillView());
		}

		private IEnumerator FillView() {
			m_slotsCanvasGroup.transform.ClearContainer();
			yield return null;
			var template = FindTemplate(m_data.m_prefabName);
			// Without a matching template the slots stay transparent and only the loading
			// indicator is hidden.
			if (template == null) {
				m_loadingContainer.gameObject.SetActive(false);
				yield break;
			}
			var playerGroup = PlayerGroup;
			
			//add to container
			m_slotsCanvasGroup.transform.AddToContainer(template, (keeper) => {
				var parent = m_slotsCanvasGroup.GetComponent<ScrollRect>();
				parent.content = keeper.GetComponent<RectTransform>();
				var zoomController = keeper.gameObject.AddComponent<UIZoomController>();
				zoomController.m_zoomContainer = keeper.transform;
				foreach (var vehicleIdAndSlotName in m_vehicleSlots) {
					// The id is copied so that each spawn callback looks up its own vehicle.
					int currentVehicleId = vehicleIdAndSlotName.Key;
					keeper.SpawnToSlot(vehicleIdAndSlotName.Value, m_vehiclePrefab, (view) => {
						var vehicle = StaticDb.Instance.vehicle[currentVehicleId];
						view.SetData(vehicle);
						UnityAction showAction = () => {
							UIManager.Instance().ShowDialog<VehicleInfoView>(m_tankInfoPrefab, string.Empty, (infoView, window) => {
								infoView.SetData(vehicle);
								infoView.m_modalWindow = window;
								window.SetAreaClosable();
							});
						};
						view.m_showAction = showAction;
						view.m_infoButton.onClick.RemoveAllListeners();
						view.m_infoButton.onClick.AddListener(showAction);

						// With the player in group 2, a vehicle in group 3 is shown as the next
						// group and one in group 4 as locked, while same or lower groups keep the
						// default look.
						int diff = VehicleGroups[vehicle.id.Value] - playerGroup;
						if (diff == 1) {
							view.ShowLikeNextGroup();
						} else if (diff > 1) {
							view.ShowLikeLockedGroup();
						}
					});
				}
			});
			yield return null;

			m_slotsCanvasGroup.DOFade(1f, 0.5f).SetEase(Ease.InCirc).OnComplete(
				() => {
					m_loadingContainer.gameObject.SetActive(false);
				});
		}

		private CollectionKeeper FindTemplate(string name) {
			return m_collectionTemplates.FirstOrDefault(t => t.name == name);
		}

		public void ShowBonusInfo() {
			UIManager.Instance().ShowDialog<CollectionInfoView>(m_collectionInfoPrefab, (view, window) => {
				view.Setup(m_data, this, window);
			});
		}

		public Sprite GetCollectionTrioSprite(string name) {
			return m_collectionTrioSprites.FirstOrDefault(t => t.name == name);
		}
	}
}
