/*
 * Displays one equipment slot in battle. SetView picks the slot's background and pressed sprites
 * by equipment type and sets its icon, then Update mirrors the bound weapon's bullet count and
 * cooldown every frame. When the weapon has no bullets left, Update reports zero of that equipment
 * to Rc for the current vehicle, disables and unselects the button, stops its own updates and
 * raises onAmmoHasBeenEnded once. Select and Unselect only toggle the highlight.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UI.Hangar.Equipment;
using MMO.Client.Unity.Items;
using MMO.Client.Unity.Weapon;
using MMO.Client.Unity.Allevik;

namespace UI.Battle
{
	public class EquipmentBattleButton : MonoBehaviour
	{
		public Text m_bulletsCount;
		public Image m_icon;
		public Image m_cooldown;
		public Transform m_selectedContent;
		public EquipmentBattleButtonSprites[] m_buttonSprites;
		public Action onAmmoHasBeenEnded;

		private Dictionary<EquipmentType, EquipmentBattleButtonSprites> m_buttonSpritesDictionary;
		private StaticData.equipment_entry m_equipment;
		private BaseWeapon m_weapon;
		private ButtonContentAnimator m_button;
		private Image m_mainButtonImage;

		/// <summary>
		/// The dictionary is built on first access. Duplicate equipment types in m_buttonSprites
		/// make Dictionary.Add throw.
		/// </summary>
		private Dictionary<EquipmentType, EquipmentBattleButtonSprites> ButtonSprites
		{
			get
			{
				if(m_buttonSpritesDictionary == null)
				{
					m_buttonSpritesDictionary = new Dictionary<EquipmentType, EquipmentBattleButtonSprites>();
					foreach(var b in m_buttonSprites)
					{
						m_buttonSpritesDictionary.Add(b.m_equipmentType, b);
					}
				}

				return m_buttonSpritesDictionary;
			}
		}

		public BaseWeapon Weapon { get { return m_weapon; } }

		void Awake()
		{
			m_button = GetComponent<ButtonContentAnimator>();
			m_mainButtonImage = GetComponent<Image>();
			m_disabled = false;
		}

		public void SetView( StaticData.equipment_entry equipment, BaseWeapon weapon )
		{
			m_equipment = equipment;
			m_weapon = weapon;

			var type = LevelObjects.Factory.Instance.GetEquipmentType(equipment);
			// An equipment type with no entry in m_buttonSprites throws KeyNotFoundException here.
			var equipmentButtonSprites = ButtonSprites[type];
			m_mainButtonImage.sprite = equipmentButtonSprites.m_normalSprite;

			// SpriteState is a struct, so the whole state is replaced; only the pressed sprite
			// changes, and the highlighted and disabled sprites are carried over.
			m_button.spriteState = new SpriteState
			{
				pressedSprite = equipmentButtonSprites.m_pressedSprite,
				highlightedSprite = m_button.spriteState.highlightedSprite,
				disabledSprite = m_button.spriteState.disabledSprite
			};

			m_icon.sprite = LevelObjects.Factory.Instance.GetEquipmentSprite(m_equipment);
		}

		public void SetClickHandler(UnityEngine.Events.UnityAction action)
		{
			m_button.onClick.AddListener(action);
		}

		bool m_disabled;
		void Update()
		{	
			if(m_disabled) return;
			if(m_weapon == null) return;

			// Negative counts are shown as "0".
			m_bulletsCount.text = m_weapon.CurrBulletsCount > 0 ? m_weapon.CurrBulletsCount.ToString() : "0";

			// The overlay shrinks as cooldown progresses: a progress of 0.25 leaves a fill of
			// 0.75.
			m_cooldown.fillAmount = 1f - m_weapon.CooldownProgress;

			if(!m_weapon.IsHaveBullets)
			{
				Rc.Instance.UpdateVehicleEquip(HangarController.CurrentVehicleId, m_equipment.id.Value, 0);
				m_cooldown.fillAmount = 0f;
				m_button.interactable = false;
				Unselect();
				m_disabled = true;
				if(onAmmoHasBeenEnded != null)
				{
					onAmmoHasBeenEnded();
				}
			}
		}

		public void Select()
		{
			m_selectedContent.gameObject.SetActive(true);
		}

		public void Unselect()
		{
			m_selectedContent.gameObject.SetActive(false);
		}
	}
}
