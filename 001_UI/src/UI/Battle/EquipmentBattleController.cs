/*
 * Builds the battle equipment buttons for the local player's MyItem and keeps its selected ammo
 * weapon in sync. Start waits frame by frame until the rules and the local player exist,
 * subscribes to onEquipmentChanged and builds the views. Every later change rebuilds all three
 * containers from scratch. Weapon equipment becomes selectable ammo buttons, with the first one
 * selected at build time. Bonus and special equipment become buttons that attack directly with
 * their weapon. If the item is not a MyItem, nothing is built or subscribed.
 */
using System.Collections;
using System.Collections.Generic;
using UI.Extensions;
using UI.Hangar.Equipment;
using UnityEngine;
using UnityEngine.UI;
using MMO.Client.Unity.Items;
using MMO.Client.Unity.Weapon;
using MMO.Client.Unity.Allevik;

namespace UI.Battle
{
	public class EquipmentBattleController : MonoBehaviour
	{
		public Transform m_weaponContainer;
		public Transform m_bonusContainer;
		public Transform m_specialContainer;
		public EquipmentBattleButton m_buttonPrefab;

		private MyItem m_item;
		private List< EquipmentBattleButton > m_ammoButtons;

		IEnumerator Start()
		{
			while(Core.Game.Instance.Rules == null) yield return null;
			while(Core.Game.Instance.Rules.LocalPlayer == null) yield return null;
			
			m_item = Core.Game.Instance.Rules.LocalPlayer.Item as MyItem;
			if(m_item == null) yield break;
			
			m_item.onEquipmentChanged += OnChangeEquipment;

			m_ammoButtons = new List< EquipmentBattleButton >();

			BuildViews();
		}

		void OnDestroy()
		{
			if(m_item != null)
			{
				m_item.onEquipmentChanged -= OnChangeEquipment;
			}
		}

		void OnChangeEquipment()
		{
			BuildViews();
		}
		
		void BuildViews()
		{
			m_weaponContainer.ClearContainer();
			m_bonusContainer.ClearContainer();
			m_specialContainer.ClearContainer();
			// Only the first weapon button created in each rebuild is auto-selected.
			bool isFirstClicked = false;
			m_ammoButtons.Clear();
			if (m_item.EquipmentWeapons.Count == 0) return;
			foreach (var eqWeapon in m_item.EquipmentWeapons)
			{
				var equipment = StaticDb.Instance.equipment_entry[eqWeapon.Key];
				var equipmentType = LevelObjects.Factory.Instance.GetEquipmentType(equipment);
				var weapon = eqWeapon.Value;
				if (equipmentType == EquipmentType.WEAPON)
				{
					m_weaponContainer.AddToContainer(m_buttonPrefab, (button) =>
					{
						button.SetView(equipment, weapon);
						// Read before the Add below, so it equals this button's position in
						// m_ammoButtons; the third weapon button gets index 2.
						var clickIndex = m_ammoButtons.Count;
						button.SetClickHandler(() =>
						{
							OnSelectAmmoEquipment(clickIndex);
						});
						// When this weapon runs out of bullets, OnSelectMainWeapon clears the
						// highlights and sets EquipmentWeapon to null.
						button.onAmmoHasBeenEnded += OnSelectMainWeapon;
						m_ammoButtons.Add(button);
						if (!isFirstClicked)
						{
							OnSelectAmmoEquipment(clickIndex);
							isFirstClicked = true;
						}
					});
				}
				else
				{
					var container = equipmentType == EquipmentType.BONUS ? m_bonusContainer : m_specialContainer;
					container.AddToContainer(m_buttonPrefab, (button) =>
					{
						button.SetView(equipment, weapon);
						button.SetClickHandler(() =>
						{
							Core.Game.Instance.Rules.LocalPlayer.TryAttack(weapon);
						});
					});
				}
			}
		}

		private void OnSelectAmmoEquipment(int clickIndex)
		{
			foreach (var ammoButton in m_ammoButtons)
			{
				ammoButton.Unselect();
			}
			m_ammoButtons[clickIndex].Select();

			var button = m_ammoButtons[clickIndex];
			// An empty weapon is still highlighted but does not replace the current
			// EquipmentWeapon.
			if (button.Weapon.IsHaveBullets)
			{
				m_item.EquipmentWeapon = button.Weapon;
			}
		}

		public void OnSelectMainWeapon()
		{
			
			foreach (var ammoButton in m_ammoButtons)
			{
				ammoButton.Unselect();
			}
			m_item.EquipmentWeapon = null;
		}
	}
}
