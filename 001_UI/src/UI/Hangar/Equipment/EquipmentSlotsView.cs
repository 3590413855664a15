/*
 * Builds a row of four equipment slot views for one vehicle item and lets the player select, buy
 * and fill slots. FillSlots starts FillView, which clears the container and waits in LoadData for
 * the slot prices and the vehicle's owned slots to come from the server. It then creates all four
 * views, hides the unowned ones, offers the next slot for purchase and shows equipment in the
 * owned ones. The buy and change requests have callbacks that redraw from RcClient's
 * VehicleEquipmentSlots, and the selected index kept in PlayerPrefs decides which view is
 * highlighted.
 */
using System.Collections;
using System.Collections.Generic;

using Allevik;
using UI.Extensions;
using UI.Hangar.Warehouse;

using UnityEngine;
using UnityEngine.UI;

namespace UI.Hangar.Equipment
{
	public class EquipmentSlotsView : MonoBehaviour
	{
		/// <summary>
		/// Number of slot views created. The first c_defaultSlots of them count as free, so
		/// purchase prices are indexed by owned count minus one, and the server slot number is the
		/// view index plus one.
		/// </summary>
		const int c_slots = 4;
		const int c_defaultSlots = 1;
		static readonly List<string> s_slotNames = new List<string>
		{
			"ammo_slot_coins_price",
			"ammo_slot_money_price",
			"ammo_slot_money_price_2"
		};
		/// <summary>
		/// Prices for buying slots, in s_slotNames order. The list is shared by every instance and
		/// fetched only while it is still null.
		/// </summary>
		static List<int> s_prices;


		public Transform m_slotsContainer;
		public EquipmentSlotView m_slotPrefab;
		public Transform m_processing;
		public System.Action OnChangedSlot;
		public StaticData.item m_item;

		public WarehouseNeedToBuyEquipment m_warehouseNeedToBuyEquipmentPrefab;

		
		EquipmentSlotView[] m_slots;
		/// <summary>
		/// Set before the buy callback runs and when ChangeSlot removes equipment, then cleared
		/// again in OnChangedSlotHandler.
		/// </summary>
		bool m_unload;

		/// <summary>
		/// Stored under one PlayerPrefs key for all vehicles. The setter clamps to 0..3, saves at
		/// once and moves the highlight, while the getter returns whatever is stored.
		/// </summary>
		public int SelectedSlot
		{
			get
			{
				return PlayerPrefs.GetInt("EQUIPMENT_SELECTED_SLOT", 0);
			}
			set
			{
				value = Mathf.Clamp(value, 0, (c_slots - 1));
				PlayerPrefs.SetInt("EQUIPMENT_SELECTED_SLOT", value);
				PlayerPrefs.Save();

				OnSelectSlot(value);
			}
		}

		public EquipmentSlotView CurrentSlotView
		{
			get
			{
				return m_slots[SelectedSlot];
			}
		}

		public void FillSlots(StaticData.item item)
		{
			m_item = item;
			StartCoroutine(FillView());
		}

		IEnumerator FillView()
		{
			this.m_slotsContainer.ClearContainer();
			
			yield return null;

			m_processing.gameObject.SetActive(true);

			if (m_item == null)
			{
				yield break;
			}

			yield return StartCoroutine(LoadData());

			if (!Allevik.RcClient.Instance.Rc.VehicleEquipmentSlots.ContainsKey(m_item.id.Value))
			{
				yield break;
			}

			m_processing.gameObject.SetActive(false);

			List<int> slots = Allevik.RcClient.Instance.Rc.VehicleEquipmentSlots[m_item.id.Value];
			// Views beyond the owned slots and the one offered for purchase are hidden. With one
			// owned slot, 4 - 1 - 1 = 2, so views 3 and 2 are hidden, view 1 shows the buy button
			// and view 0 shows the equipment.
			int deactivatedSlots = Mathf.Clamp((c_slots - slots.Count - c_defaultSlots), 0, c_slots);

			CreateSlots();

			DeactivateSlots(deactivatedSlots);
			ActiveBuySlot(slots);
			ActiveEquipmentSlots(slots);
			SelectSlotFirst(slots);
		}

		/// <summary>
		/// Falls back to slot 0 when the stored index points past the owned slots, for example a
		/// stored 2 with two owned slots. Writing back through SelectedSlot also saves the index
		/// and redraws the highlight.
		/// </summary>
		void SelectSlotFirst(List<int> slots)
		{
			int slotIndex = SelectedSlot;
			if (slotIndex >= slots.Count)
			{
				slotIndex = 0;
			}

			SelectedSlot = slotIndex;
		}

		/// <summary>
		/// Sends the price request (only while prices are unloaded) and the slot request side by
		/// side, then polls each frame until both callbacks have set their results.
		/// </summary>
		IEnumerator LoadData()
		{
			// Так как список статический, то он подгружается единажды
			if (s_prices == null)
			{
				m_processing.gameObject.SetActive(true);
				MMO.Client.Unity.Operations.Cl2Rc_GetServerVariables.SendRequest(
					Allevik.RcClient.Instance.Rc,
					s_slotNames.ToArray(),
					(handler, ret) =>
					{
						MMO.Client.Unity.Operations.Cl2Rc_GetServerVariables.Handler h 
							= handler 
							as MMO.Client.Unity.Operations.Cl2Rc_GetServerVariables.Handler;

						if (h != null)
						{
							s_prices = new List<int>
							{
								(int) h.Response.m_variables[s_slotNames[0]],
								(int) h.Response.m_variables[s_slotNames[1]],
								(int) h.Response.m_variables[s_slotNames[2]],
							};
						}
					});
			}

			bool slotsAreLoaded = true;
			if (Allevik.RcClient.Instance.Rc.VehicleEquipmentSlots == null
				||
				!Allevik.RcClient.Instance.Rc.VehicleEquipmentSlots.ContainsKey(m_item.id.Value)
				)
			{
				slotsAreLoaded = false;
				MMO.Client.Unity.Operations.Cl2Rc_GetEquipmentSlots.SendRequest(
					Allevik.RcClient.Instance.Rc,
					m_item.id.Value,
					m_item.equipment_set_id.Value,
					(handler, ret) =>
					{
						MMO.Client.Unity.Operations.Cl2Rc_GetEquipmentSlots.Handler h
							= handler
							as MMO.Client.Unity.Operations.Cl2Rc_GetEquipmentSlots.Handler;

						if (h != null)
						{
							if (h.Response.m_success)
							{
								// On success the vehicle record is read again by vehicle id into
								// m_item, so FillView continues with the refreshed item.
								int vehicleId = m_item.vehicle_id.Value;
								
								// Обновляем запись о машине
								Allevik.RcClient.Instance.Rc.TryToGetVehicleItem(
									vehicleId,
									out m_item);
							}
						}
						// Any answer ends the wait below; after a failure FillView finds no slots and stops.
						slotsAreLoaded = true;
					});
			}


			while ((s_prices == null) || (slotsAreLoaded == false))
			{
				yield return null;
			}

			m_processing.gameObject.SetActive(false);

			yield return null;
		}

		void OnChangedSlotHandler()
		{
			//Проверка, если вдруг нам нужна инфа по другой машине
			if (!Allevik.RcClient.Instance.Rc.VehicleEquipmentSlots.ContainsKey(m_item.id.Value))
			{
				Debug.LogError("Can't find slots for vehicle: " + m_item.id.Value);
				return;
			}

			List<int> slots = Allevik.RcClient.Instance.Rc.VehicleEquipmentSlots[m_item.id.Value];

			ActiveBuySlot(slots);
			ActiveEquipmentSlots(slots);

			if (m_unload)
			{
				m_unload = false;
				return;
			}
		}

		void CreateSlots()
		{
			EquipmentInfoRoot equipmentInfo = EquipmentController.GetEquipment(m_item.vehicle_id.Value);	

			m_slots = new EquipmentSlotView[c_slots];
			// Создаем все слоты
			for (int slotNumber = 0; slotNumber < c_slots; ++slotNumber)
			{
				// Copy of the loop variable, so each callback keeps its own index. The steps after
				// CreateSlots index m_slots directly, so they rely on this callback having filled
				// every entry by then.
				int storedIndex = slotNumber;
				m_slotsContainer.AddToContainer(
					m_slotPrefab,
					(view) =>
					{
						m_slots[storedIndex] = view;
						view.SetType(equipmentInfo.GetSlotType(storedIndex));

						view.m_buyButton.onClick.RemoveAllListeners();
						view.m_buyButton.onClick.AddListener(OnBuySlot);
					});
			}
		}

		void DeactivateSlots(int deactivatedSlots)
		{
			// Скрываем неактивные слоты
			for (int slotNumber = 3; slotNumber >= 0; --slotNumber)
			{
				m_slots[slotNumber].Hide();
				--deactivatedSlots;
				if (deactivatedSlots == 0)
				{
					break;
				}
			}
		}

		/// <summary>
		/// Nothing is offered once all four slots are owned. Otherwise the view just after the
		/// owned ones shows price s_prices[Count - 1]: one owned slot gives s_prices[0] with crowns
		/// off, and two give s_prices[1] with crowns on.
		/// </summary>
		void ActiveBuySlot(List<int> slots)
		{
			if (slots.Count >= c_slots)
			{
				return;
			}

			bool buyCrowns = (slots.Count > c_defaultSlots);
			m_slots[slots.Count].Show();
			m_slots[slots.Count].ShowBuy(buyCrowns, s_prices[slots.Count - c_defaultSlots]);
		}

		void ActiveEquipmentSlots(List<int> slots)
		{
			EquipmentInfoRoot equipmentInfo = EquipmentController.GetEquipment(m_item.vehicle_id.Value);
			for (int idx = 0; idx < slots.Count; ++idx)
			{
				int equipmentId = slots[idx];

				EquipmentInfo equipment = equipmentInfo.FindEquipment(equipmentId);

				// Copy for this pass of the loop, captured by the click handlers, so clicking
				// either the equipment part or the empty part of view idx selects idx.
				int slotNumber = idx;
				m_slots[idx].Show();
				m_slots[idx].ShowEquipment(equipment, m_item, idx);

				if (SelectedSlot == idx)
				{
					m_slots[idx].m_selectContent.gameObject.SetActive(true);
				}

				Button equipButton = m_slots[idx].m_equipmentContent.GetComponent<Button>();
				Button emptyButton = m_slots[idx].m_emptyContent.GetComponent<Button>();
				// The listeners are cleared because this runs again after every buy and change
				// callback, and the selectors would otherwise pile up.
				equipButton.onClick.RemoveAllListeners();
				emptyButton.onClick.RemoveAllListeners();

				System.Action selectSlot = () => { this.SelectedSlot = slotNumber; };
				equipButton.onClick.AddListener(() => { selectSlot(); });
				emptyButton.onClick.AddListener(() => { selectSlot(); });
			}
		}

		public void UpdateSlots()
		{
			foreach (var slot in m_slots)
			{
				slot.m_selectContent.gameObject.SetActive(false);
			}

			m_slots[SelectedSlot].m_selectContent.gameObject.SetActive(true);
		}

		public void OnBuySlot()
		{
			//Проверка, если вдруг нам нужна инфа по другой машине
			if (!Allevik.RcClient.Instance.Rc.VehicleEquipmentSlots.ContainsKey(m_item.id.Value))
			{
				Debug.LogError("Can't find slots for vehicle: " + m_item.id.Value);
				return;
			}

			List<int> slots = Allevik.RcClient.Instance.Rc.VehicleEquipmentSlots[m_item.id.Value];

			//Проверяем хватает ли денег на покупку нового слота
			bool useCrowns = (slots.Count > c_defaultSlots);
			if (useCrowns)
			{
				if (Allevik.RcClient.Instance.Rc.Money < s_prices[slots.Count - c_defaultSlots])
				{
					UIManager.Instance().ShowDialogOfLackCubes(s_prices[slots.Count - c_defaultSlots]);
					return;
				}
			}
			else
			{
				if (Allevik.RcClient.Instance.Rc.Golds < s_prices[slots.Count - c_defaultSlots])
				{
					UIManager.Instance().ShowDialogOfLackCoins(s_prices[slots.Count - c_defaultSlots]);
					return;
				}
			}
			
			UIManager.Instance().ShowProcess();
			MMO.Client.Unity.Operations.Cl2Rc_TryToBuySlot.SendRequest(
				Allevik.RcClient.Instance.Rc,
				StaticDb.Instance.set_type[2L].name.Value,
				m_item.equipment_set_id.Value,
				m_item.id.Value,
				(handler, ret) =>
				{
					UIManager.Instance().HideProcess();
					//Обновляем переключатель слотов
					m_unload = true;
					OnChangedSlotHandler();
				});
		}

		public void OnSelectSlot(int slotNumber)
		{
			foreach (var slot in m_slots)
			{
				slot.m_selectContent.gameObject.SetActive(false);
			}

			m_slots[slotNumber].m_selectContent.gameObject.SetActive(true);
		}

		/// <summary>
		/// Does nothing when the equipment type differs from the selected view's type. When wear is
		/// false the request sends -1 instead of an equipment id. The server slot number is
		/// SelectedSlot + 1, so view 0 maps to slot 1.
		/// </summary>
		public void ChangeSlot(int equipmentId, bool wear)
		{
			EquipmentSlotView slot = m_slots[SelectedSlot];

			EquipmentInfoRoot equipmentInfo = EquipmentController.GetEquipment(m_item.vehicle_id.Value);
			EquipmentInfo equipment = equipmentInfo.FindEquipment(equipmentId);

			if (slot.EquipmentType != equipment.m_type)
			{
				return;
			}

			if (!wear)
			{
				m_unload = true;
			}
			
			UIManager.Instance().ShowProcess();

			Debug.Log(  "StaticDb.Instance.set_type[2].name.Value: "+ StaticDb.Instance.set_type[2L].name.Value
											 + "  equipment.EquipmentEntry.id.Value: "+equipment.EquipmentEntry.id.Value
											 +"  SelectedSlot + 1: "+(SelectedSlot+(c_defaultSlots))
											 +"  m_item.id.Value: "+ m_item.id.Value);									   
			MMO.Client.Unity.Operations.Cl2Rc_TryToChangeSlot.SendRequest(
				Allevik.RcClient.Instance.Rc,
				StaticDb.Instance.set_type[2L].name.Value,
				wear ? equipment.EquipmentEntry.id.Value : -1,
				SelectedSlot + (c_defaultSlots),
				m_item.id.Value,
				(handler, ret) =>
				{
					UIManager.Instance().HideProcess();

					//Обновляем переключатель слотов
					OnChangedSlotHandler();
				});
		}
	}
}
