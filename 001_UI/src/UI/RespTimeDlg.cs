/*
 * Respawn dialog. On enable it checks for any equipped vehicle, lists the vehicles in non-empty
 * slots as selectable buttons, and fades in its two containers. ShowTimer runs a countdown that
 * hides the dialog. Choosing a vehicle stores its raw slot index in HangarController.SelectedSlot
 * and asks the server to switch; pressing respawn asks the server to respawn and hides the dialog
 * on reply. The respawn button is enabled only with at least 2 money and while no change request
 * is pending.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;
using DG.Tweening;
using Core;
using System;
using UI.Extensions;

namespace UI
{
	public class RespTimeDlg : MonoBehaviour
	{
		public Transform m_normalContainer;
		public Transform m_preparingContainer;
		public Text m_text = null;
		public Button m_respawnButton;

		public Transform m_vehiclesContainer;
		public GameObject m_slotPrefab;

		public bool IsNoAvailableVehicle = false;

		private int Money { get { return Allevik.RcClient.Instance.Rc.Money; } }
		private bool HasEnoughtMoney { get { return Money >= 2; } }

		private Dictionary<int, int> m_slotMapper = null;
		/// <summary>
		/// Maps a position among non-empty slots to its raw slot index; for example, slots [5,0,7]
		/// give {0→0, 1→2}. It is built on first use and cached for the life of the component.
		/// </summary>
		private Dictionary<int, int> SlotMapper
		{
			get
			{
				if (m_slotMapper == null)
				{
					m_slotMapper = new Dictionary<int, int>();
					int iiSlot = 0;
					for (int i=0; i<Allevik.RcClient.Instance.Rc.VehicleSlots.Count; i++)
					{
						if (Allevik.RcClient.Instance.Rc.VehicleSlots[i] > 0)
						{
							m_slotMapper.Add(iiSlot, i);
							iiSlot++;
						}
					}
				}
				return m_slotMapper;
			}
		}

		private void OnEnable()
		{
			IsNoAvailableVehicle = false;
			m_respawnButton.interactable = HasEnoughtMoney;

			// The dialog hides itself and notifies Game here, but the method does not return, so
			// the rest of the setup still runs.
			if(CheckIfAllEmpty()){
				Debug.Log ("Все танки пусты!");

				gameObject.SetActive (false);
				Game.Instance.OnEmptyAmmoFinalLocalPlayer();
			}

			ShowVehicleSlots();

			m_normalContainer.gameObject.SetActive(false);
			m_preparingContainer.gameObject.SetActive(true);

			CanvasGroup preparingCanvasGroup = m_preparingContainer.GetComponent<CanvasGroup> ();
			preparingCanvasGroup.alpha = 0.0f;

			CanvasGroup normalCanvasGroup = m_normalContainer.GetComponent<CanvasGroup>();
			normalCanvasGroup.alpha = 0.0f;

			// The preparing container fades in over one second; when that finishes, the normal
			// container is activated and faded in over another second.
			preparingCanvasGroup.DOFade (1.0f, 1.0f).SetEase (Ease.Linear).OnComplete (() => {
				preparingCanvasGroup.alpha = 1.0f;
				m_normalContainer.gameObject.SetActive(true);

				normalCanvasGroup.DOFade (1.0f, 1.0f);
			});
		}

		private bool CheckIfAllEmpty(){
			bool isEmpty = true;

			// The result stays true unless some non-empty slot holds an equipped vehicle, so an
			// empty slot list also counts as all empty.
			foreach (int vehicleId in Allevik.RcClient.Instance.Rc.VehicleSlots.Where(vehicleSlot => vehicleSlot > 0).ToList()) {
				if (Allevik.RcClient.Instance.Rc.HasVehicleEquiped(vehicleId)) {
					isEmpty = false;
				}
			}

			return isEmpty;
		}

		private void ShowVehicleSlots()
		{
			List<int> availableVehicles = Allevik.RcClient.Instance.Rc.VehicleSlots.Where(vehicleSlot => vehicleSlot > 0).ToList();
			// The selector appears only when there is more than one vehicle to choose from.
			m_vehiclesContainer.gameObject.SetActive(availableVehicles.Count > 1);

			Dictionary<int, int> availableVehiclesDictionary = new Dictionary<int, int>();
			int cnt = 0;
			foreach (int vehicleId in availableVehicles) 
			{
                if (Allevik.RcClient.Instance.Rc.HasVehicleEquiped(vehicleId))
                {
				    availableVehiclesDictionary.Add(cnt, vehicleId);
                }
			    // The counter advances for unequipped vehicles too, so keys stay equal to
			    // positions in the non-empty list and match SlotMapper; for example, [5,0,7] with
			    // only 7 equipped gives {1→7}.
			    cnt++;
			}

            // With no equipped vehicle, ShowTimer does nothing. Otherwise the first equipped entry
            // is selected if the current choice (a raw slot index) is not among them.
            if (availableVehiclesDictionary.Count <= 0)
            {
                IsNoAvailableVehicle = true;                
            }
            else if (!availableVehiclesDictionary.Keys.Any(index => RemapSlot(index) == HangarController.SelectedSlot))
				OnChangeVehicle(availableVehiclesDictionary.FirstOrDefault().Key);

			if (availableVehicles.Count > 1)
			{
				m_vehiclesContainer.ClearContainer();
				// index is the position in availableVehicles, the same position SlotMapper
				// translates.
				m_vehiclesContainer.FillContainer<int, VehicleRespawnSlot>(availableVehicles, m_slotPrefab, (vehicleId, view, index) =>
				{
					view.SetData(StaticDb.Instance.vehicle[vehicleId]);
					// The value is copied into a local so each button's listener keeps its own
					// position.
					int slotIndex = index;
					view.m_selectedContent.gameObject.SetActive(RemapSlot(index) == HangarController.SelectedSlot);
					view.m_slotButton.onClick.AddListener(() => { OnChangeVehicle(slotIndex); });
				});
			}
		}

		private void OnChangeVehicle(int slotIndex)
		{
			// The raw slot index is stored, while the highlight is compared by list position.
			HangarController.SelectedSlot = RemapSlot(slotIndex);
			m_vehiclesContainer.ForEach<VehicleRespawnSlot>((slot, index) => 
				slot.m_selectedContent.gameObject.SetActive(index == slotIndex));

			// The button stays disabled until the server answers the change request.
			m_respawnButton.interactable = false;
			MMO.Client.Unity.Operations.Cl2Sv_TryToChangeVehicle.SendRequest(Game.Instance.NetGame, HangarController.CurrentVehicleId, (handler, ret) =>
			{
				m_respawnButton.interactable = HasEnoughtMoney;
			});
		}

		public void ShowTimer(int iCount)
		{
			if (IsNoAvailableVehicle)
				return;
			
			StartCoroutine(AnimateTimer(iCount));
		}
	
		/// <summary>
		/// A start of 3 shows 3, 2 and 1 for a second each, then hides the dialog; a start of 0 or
		/// less shows once and hides after one second.
		/// </summary>
		IEnumerator AnimateTimer(int iCount)
		{
			while (true) {
				m_text.text = Utils.TimeUtils.TimeSpanToFormatString(new System.TimeSpan (0, 0, iCount));

				yield return new WaitForSeconds(1f);

				iCount--;
				if (iCount <= 0) {
					break;
				}
			}

			this.gameObject.SetActive (false);
		}

		public void OnRespawn()
		{
			m_respawnButton.interactable = false;
			MMO.Client.Unity.Operations.Cl2Sv_TryToRespawn.SendRequest(Game.Instance.NetGame, (handler, result) => 
			{
				StopCoroutine("AnimateTimer");
				this.gameObject.SetActive(false);
			});
		}

		private int RemapSlot(int slotIndex)
		{
			// A position beyond the number of non-empty slots throws KeyNotFoundException.
			return SlotMapper[slotIndex];
		}
	}
}
