/*
 * Holds the named slot transforms of a collection layout and spawns prefabs into them by slot
 * name, or clears every slot.
 */
using System;
using System.Collections.Generic;
using UI.Extensions;
using UnityEngine;

namespace UI
{
	public class CollectionKeeper : MonoBehaviour {
		public Transform[] m_slots;

		private Dictionary<string, Transform> m_slotNames;

		/// <summary>
		/// The map is built once, on first use, from the slots' GameObject names, and two slots
		/// with the same name make Add throw.
		/// </summary>
		private Dictionary<string, Transform> SlotNames {
			get {
				if (m_slotNames == null) {
					m_slotNames = new Dictionary<string, Transform>();
					foreach (var slot in m_slots) {
						m_slotNames.Add(slot.gameObject.name, slot);
					}
				}
				return m_slotNames;
			}
		}

		public void Clear() {
			foreach (var slot in m_slots) {
				slot.ClearContainer();
			}
		} 

		public void SpawnToSlot<C>(string slotName, C prefab, Action<C> callback) where C : Component {
			// An unknown name only logs a warning, so the prefab is not spawned and the callback
			// never runs.
			if (!SlotNames.ContainsKey(slotName)) {
				Debug.LogWarning("Can't find slot's called: " + slotName);
				return;
			}
			SlotNames[slotName].AddToContainer(prefab, callback);
		}
	}
}
