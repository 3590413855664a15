using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UI {
	/// <summary>
	/// The collections' data, read from the vehicle_collections table, and the filling of a tab's
	/// container with their titles.
	/// </summary>
	public partial class CollectionsController {

		/// <summary>
		/// Gathers the rows by their collection id, one entry per colour type, and the collections by
		/// their group, in table order. The group's text names the tab. A collection's template and
		/// its trio sprite are named by its id, its title vehicle is the first vehicle of its first
		/// row.
		/// </summary>
		private IEnumerator InitData() {
			m_collectionsGroupCollection = new Dictionary<int, List<StaticData.vehicle_collections>>();
			var collectionGroup = new Dictionary<int, string>();
			foreach (var row in StaticDb.Instance.vehicle_collections.Values) {
				int collectionId = row.collection_id.Value;
				if (!m_collectionsGroupCollection.ContainsKey(collectionId)) {
					m_collectionsGroupCollection.Add(collectionId, new List<StaticData.vehicle_collections>());
					collectionGroup.Add(collectionId, row.collection_group.Value);
				}
				m_collectionsGroupCollection[collectionId].Add(row);
			}
			yield return null;

			m_collectionGroups = new Dictionary<string, List<ColletionInfo>>();
			foreach (var collection in m_collectionsGroupCollection) {
				var info = new ColletionInfo {
					m_name = CollectionName(collection.Key),
					m_titleVehicle = collection.Value[0].vehicle_id1.Value,
					m_prefabName = collection.Key.ToString(),
					m_representationIconName = collection.Key.ToString(),
					m_collections = new Dictionary<string, StaticData.vehicle_collections>()
				};
				foreach (var row in collection.Value) {
					info.m_collections[row.type.Value] = row;
				}

				string groupName = CollectionGroupName(collectionGroup[collection.Key]);
				List<ColletionInfo> group;
				if (!m_collectionGroups.TryGetValue(groupName, out group)) {
					group = new List<ColletionInfo>();
					m_collectionGroups.Add(groupName, group);
				}
				group.Add(info);
			}
		}

		/// <summary>
		/// One title per collection, then work-in-progress titles (no data) up to c_minCollections.
		/// </summary>
		private IEnumerator FillCurrentContainer(List<ColletionInfo> collections) {
			var entries = new List<ColletionInfo>(collections);
			while (entries.Count < c_minCollections) {
				entries.Add(null);
			}

			foreach (var info in entries) {
				var title = Instantiate(m_collectionPrefab);
				title.transform.SetParent(m_collectionContainer, false);
				var view = title.GetComponent<CollectionTitleView>();
				view.m_collectionViewController = m_collectionViewController;
				view.m_navigator = Navigator;
				view.SetData(info);
				yield return null;
			}
		}
	}
}
