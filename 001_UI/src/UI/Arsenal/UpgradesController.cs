/*
 * Drives the arsenal upgrade panel for the vehicle selected in the hangar. OnEnable subscribes to
 * the upgrade view's start and complete events and to the server's item-upgrade change. It
 * computes the vehicle's upgraded stats with ApplyUpgradeParams, shows them and selects a stored
 * upgrade type one frame later, and OnDisable removes the same handlers. CheckAdditiveUpgrade is
 * the shared refresh: it marks a stat row as in progress or at maximum, or previews the next
 * level's gain. FadeIn and FadeOut slide the main screen elements between remembered positions and
 * fixed hidden offsets.
 */
using System;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using LevelObjects;
using MMO.Client.Unity;
using MMO.Client.Unity.Operations;
using MMO.Common;
using MMO.Common.NetData;
using MMO.Common.Operations;
using Allevik;
using StaticData;
using UI.Navigation;
using UnityEngine;
using UnityEngine.UI;
using UpgradeModule = StaticData.Upgrades.UpgradesInfo;
using UI.Extensions;
using Utils;
using Cl2Rc_TryStartUpgrade = MMO.Client.Unity.Operations.Cl2Rc_TryStartUpgrade;

namespace UI.Arsenal
{
	public class UpgradesController : MonoBehaviour, ITransition
	{
		public INavigator Navigator { get; private set; }

		/// <summary>
		/// Set from the account's item list in OnEnable, so CheckCurrentUpgrade needs the panel to
		/// have been enabled first.
		/// </summary>
		private List<item> m_vehicles;

		[SerializeField]
		public HangarController m_hangarController;
		[SerializeField] public TankInfoView m_tankInfoView;
		[SerializeField] public UpgradeInfoView m_upgradeInfoView;
		[SerializeField] public UpgradeButton[] m_upgradeButtons;
		[SerializeField] public GameObject m_currentUpgradeModal;
		[SerializeField] public Sprite[] m_upgradeSprites;

		[SerializeField]
		public ToggleContainer m_mainScreenElements;
		public float m_animationTime = 0.35f;
		public Ease m_easeType = Ease.InOutCirc;

		/// <summary>
		/// Hidden anchored positions keyed by GameObject name. Every element passed by
		/// m_mainScreenElements needs its name here, or the lookups in FadeIn and FadeOut throw
		/// KeyNotFoundException.
		/// </summary>
		private readonly
			Dictionary<string, Vector2> m_hidedPositions = new Dictionary<string, Vector2>
				{
					{"ChangeTankPanel", new Vector2(0, 150)},
					{"Chracteristics", new Vector2(-130, 60)},
					{"Upgrade", new Vector2(130, 60)},
					{"Footer", new Vector2(0, -62.5f)}
				};
			/// <summary>
			/// Holds each element's first seen anchored position, stored once so later fade-ins
			/// return it there and not to where a previous FadeOut left it.
			/// </summary>
			private Dictionary<GameObject, Vector2> m_startedPositions;

		private void Awake()
		{
			// Kept inactive until OnEnable turns it on.
			m_upgradeInfoView.gameObject.SetActive(false);
		}

		private void OnEnable()
		{
			m_vehicles = RcClient.Instance.Rc.Items;
			UpdateNavigation();

			m_upgradeInfoView.gameObject.SetActive(true);
			// Without the matching removals in OnDisable, each re-enable would stack another
			// handler and the panel would refresh several times per event.
			m_upgradeInfoView.onUpgradeStart += OnUpgradeStart;
			m_upgradeInfoView.onUpgradeComplite += OnUpgradeComplite;
			RcClient.Instance.Rc.OnChangeItemUpgrade += OnUpgradeFinish;

			item item;
			var vehicle = ApplyUpgradeParams(HangarController.CurrentVehicleId, out item);

			// Reads the upgrade type stored under this key, with eARMOR passed as the default.
			var selectedUpgrade = GlobalDataStorageManager.Instance.PopData("CurrentUpgradeType", EUpgradeType.eARMOR);
			m_tankInfoView.UpdateView(vehicle, item);
			StartCoroutine(SelectFirstUpgrade(selectedUpgrade));
			
			// The server is asked to start an upgrade only when none is active, and a successful
			// reply refreshes the stat rows through OnResive_TryStartUpgrade.
			if (RcClient.Instance.Rc.ActiveUpgrade == null)
			{
				Cl2Rc_TryStartUpgrade.SendRequest(RcClient.Instance.Rc, selectedUpgrade, HangarController.CurrentVehicleId, true, OnResive_TryStartUpgrade);
			}

		}

		IEnumerator SelectFirstUpgrade(EUpgradeType selectedUpgrade)
		{
			yield return null;
			SelectUpgrade(selectedUpgrade);
		}

		private void OnResive_TryStartUpgrade(IOperationHandler handler, EOpRet eRet)
		{
			// Any result other than SUCCESS leaves the view as it is.
			if (eRet != EOpRet.SUCCESS)
			{
				return;
			}

			CheckAdditiveUpgrade(m_upgradeInfoView.UpgradeType);
		}

		/// <summary>
		/// Handlers are removed here, as OnEnable adds them again on each enable.
		/// </summary>
		private void OnDisable()
		{
			m_upgradeInfoView.onUpgradeStart -= OnUpgradeStart;
			m_upgradeInfoView.onUpgradeComplite -= OnUpgradeComplite;
			RcClient.Instance.Rc.OnChangeItemUpgrade -= OnUpgradeFinish;
		}

		/// <summary>
		/// Maps the vehicle id to its index in VehicleSlots, or -1 when it is absent, and stores
		/// that as the hangar slot. It then rebuilds the stats and resets the selection to armor
		/// before refreshing the buttons and the hangar.
		/// </summary>
		void ChangeTank(int vehicleId)
		{
			var slot = -1;
			for (var i = 0; i < RcClient.Instance.Rc.VehicleSlots.Count; ++i)
				if (RcClient.Instance.Rc.VehicleSlots[i] == vehicleId)
				{
					slot = i;
					break;
				}
			HangarController.SelectedSlot = slot;
			item item;
			var vehicle = ApplyUpgradeParams(HangarController.CurrentVehicleId, out item);
			m_tankInfoView.UpdateView(vehicle, item);
			m_upgradeInfoView.Select(EUpgradeType.eARMOR, HangarController.CurrentVehicleId);
			CheckAdditiveUpgrade(EUpgradeType.eARMOR);
			foreach (var upgradeButton in m_upgradeButtons) upgradeButton.Refresh();
			m_hangarController.ChangeSlot();
		}

		private void UpdateNavigation()
		{
		}

		public void OnPressSelectTower()
		{
			SelectUpgrade(EUpgradeType.eTOWER);
		}

		public void OnPressSelectCannon()
		{
			SelectUpgrade(EUpgradeType.eCANNON);
		}

		public void OnPressSelectArmor()
		{
			SelectUpgrade(EUpgradeType.eARMOR);
		}

		public void OnPressSelectEngine()
		{
			SelectUpgrade(EUpgradeType.eENGINE);
		}

		/// <summary>
		/// Shared by the four button handlers above: shows the info view for the type on the
		/// current vehicle, then refreshes the stat rows.
		/// </summary>
		void SelectUpgrade(EUpgradeType eType)
		{
			m_upgradeInfoView.gameObject.SetActive(true);
			m_upgradeInfoView.Select(eType, HangarController.CurrentVehicleId);
			CheckAdditiveUpgrade(eType);
		}

		/// <summary>
		/// Clears every additive hint, then takes one of three paths for the row matching eType. If
		/// the active upgrade is on this vehicle and of this type, the row is selected with false
		/// and nothing else is shown. If the stored level is at the table's maximum, the row is
		/// selected with true. Otherwise the upgrade record for the clamped level is looked up, and
		/// the row shows the upgraded base stat next to that record's value.
		/// </summary>
		void CheckAdditiveUpgrade(EUpgradeType eType)
		{
			m_tankInfoView.m_attackSpeed.HideAdditiveInfo();
			m_tankInfoView.m_damage.HideAdditiveInfo();
			m_tankInfoView.m_armor.HideAdditiveInfo();
			m_tankInfoView.m_velocity.HideAdditiveInfo();
			if (RcClient.Instance.Rc.ActiveUpgrade != null)
			{
				var activeUpgrade = RcClient.Instance.Rc.ActiveUpgrade;
				if (activeUpgrade.VehicleId == HangarController.CurrentVehicleId && activeUpgrade.UpgradeType == eType)
				{
					switch (eType)
					{
						case EUpgradeType.eTOWER:
							m_tankInfoView.m_attackSpeed.Select(false);
							break;
						case EUpgradeType.eCANNON:
							m_tankInfoView.m_damage.Select(false);
							break;
						case EUpgradeType.eARMOR:
							m_tankInfoView.m_armor.Select(false);
							break;
						case EUpgradeType.eENGINE:
							m_tankInfoView.m_velocity.Select(false);
							break;
					}
					return;
				}
			}

			item item;
			vehicle vehicle = ApplyUpgradeParams(HangarController.CurrentVehicleId, out item);

			// Stays -1 for a type outside the four handled cases.
			var upgradeValue = -1;
			switch (eType)
			{
				case EUpgradeType.eTOWER:
					upgradeValue = item.upgrade_tower.Value;
					break;
				case EUpgradeType.eCANNON:
					upgradeValue = item.upgrade_gun.Value;
					break;
				case EUpgradeType.eARMOR:
					upgradeValue = item.upgrade_armor.Value;
					break;
				case EUpgradeType.eENGINE:
					upgradeValue = item.upgrade_engine.Value;
					break;
			}

			// The maximum test uses the stored level before ClampUpgradeValue adjusts it for the
			// lookup below.
			var isMax = RcClient.Instance.Rc.UpgradeManager.UpgradeIsMax(vehicle.upgrade_table.Value, upgradeValue);
			upgradeValue = RcClient.Instance.Rc.UpgradeManager.ClampUpgradeValue(vehicle.upgrade_table.Value, upgradeValue);
			if (isMax)
			{
				switch (eType)
				{
					case EUpgradeType.eTOWER:
						m_tankInfoView.m_attackSpeed.Select(true);
						break;
					case EUpgradeType.eCANNON:
						m_tankInfoView.m_damage.Select(true);
						break;
					case EUpgradeType.eARMOR:
						m_tankInfoView.m_armor.Select(true);
						break;
					case EUpgradeType.eENGINE:
						m_tankInfoView.m_velocity.Select(true);
						break;
				}

				return;
			}

			var vehicleUpgrade = RcClient.Instance.Rc.UpgradeManager.GetUpgrade(vehicle.upgrade_table.Value, upgradeValue);

			switch (eType)
			{
				case EUpgradeType.eTOWER:
					m_tankInfoView.m_attackSpeed.UpdateView(upgradeValue, eType, vehicle.attackspeed.Value, vehicleUpgrade.attack_speed.Value);
					break;
				case EUpgradeType.eCANNON:
					m_tankInfoView.m_damage.UpdateView(upgradeValue, eType, vehicle.damage.Value, vehicleUpgrade.damage.Value);
					break;
				case EUpgradeType.eARMOR:
					m_tankInfoView.m_armor.UpdateView(upgradeValue, eType, vehicle.hardness.Value, vehicleUpgrade.armor.Value);
					break;
				case EUpgradeType.eENGINE:
					m_tankInfoView.m_velocity.UpdateView(upgradeValue, eType, vehicle.speed.Value, vehicleUpgrade.velocity.Value);
					break;
			}
		}

		/// <summary>
		/// The enum name forms the key, so eARMOR reads UPGRADE_NAME_eARMOR.
		/// </summary>
		public static string GetUpgradeName(EUpgradeType upgradeType)
		{
			return LocalizedText.GetText("UPGRADE_NAME_" + upgradeType);
		}

		public static string GetUpgradeDescription(EUpgradeType upgradeType)
		{
			return LocalizedText.GetText("UPGRADE_INFO_" + upgradeType);
		}
		
		/// <summary>
		/// Runs when the info view reports completion and does the same refresh as OnUpgradeFinish,
		/// which the server's item-upgrade change triggers instead.
		/// </summary>
		void OnUpgradeComplite(EUpgradeType upgradeType)
		{
			item item; 
			vehicle vehicle = ApplyUpgradeParams(HangarController.CurrentVehicleId, out item);
			m_tankInfoView.UpdateView(vehicle, item);
			CheckAdditiveUpgrade(m_upgradeInfoView.UpgradeType);
		}

		void OnUpgradeFinish(Rc2Cl_ChangeItemUpgrade upgradeChange)
		{
			item item;
			vehicle vehicle = ApplyUpgradeParams(HangarController.CurrentVehicleId, out item);
			m_tankInfoView.UpdateView(vehicle, item);
			CheckAdditiveUpgrade(m_upgradeInfoView.UpgradeType);
		}

		/// <summary>
		/// Refreshes every upgrade button first, then requests a start for the type shown in the
		/// info view if no upgrade is running.
		/// </summary>
		void OnUpgradeStart()
		{
			foreach (var upgradeButton in m_upgradeButtons) upgradeButton.Refresh();
			if (RcClient.Instance.Rc.ActiveUpgrade == null)
			{
				Cl2Rc_TryStartUpgrade.SendRequest(RcClient.Instance.Rc, m_upgradeInfoView.UpgradeType, HangarController.CurrentVehicleId, true, OnResive_TryStartUpgrade);			
			}
		}

		/// <summary>
		/// Builds an upgraded copy of a vehicle: copies nine static fields into the record given by
		/// StaticDb.InstantiateVehicleRecord, then applies all tower, gun, armor and engine levels
		/// of each owned item with that vehicle id. item ends up as the last matching owned item,
		/// or null when none matches, in which case the static values come back unchanged.
		/// </summary>
		public static vehicle ApplyUpgradeParams(int iVehicleId, out item item)
        {
			var vehicle = StaticDb.Instance.vehicle[iVehicleId];
			item = null;
			vehicle upgradedVehicle = StaticDb.InstantiateVehicleRecord;
			upgradedVehicle.id.Value = vehicle.id.Value;
			upgradedVehicle.damage.Value = vehicle.damage.Value;
			upgradedVehicle.attackspeed.Value = vehicle.attackspeed.Value;
			upgradedVehicle.hardness.Value = vehicle.hardness.Value;
			upgradedVehicle.speed.Value = vehicle.speed.Value;
			upgradedVehicle.name.Value = vehicle.name.Value;
			upgradedVehicle.level.Value = vehicle.level.Value;
			upgradedVehicle.upgrade_table.Value = vehicle.upgrade_table.Value;
			upgradedVehicle.vehicle_class.Value = vehicle.vehicle_class.Value;
            foreach (item ownedItem in RcClient.Instance.Rc.Items)
                if (ownedItem.vehicle_id.Value == iVehicleId)
                {
					// A negative stored level is turned into its magnitude minus one, for example
					// -3 becomes 2 and 2 stays 2, before all levels up to it are applied.
					UpgradeModule.ApplyAllUpgradesTower(upgradedVehicle, Math.Abs(ownedItem.upgrade_tower.Value) + ((ownedItem.upgrade_tower.Value < 0) ? -1 : 0));
					UpgradeModule.ApplyAllUpgradesGun(upgradedVehicle, Math.Abs(ownedItem.upgrade_gun.Value) + ((ownedItem.upgrade_gun.Value < 0) ? -1 : 0));
					UpgradeModule.ApplyAllUpgradesArmor(upgradedVehicle, Math.Abs(ownedItem.upgrade_armor.Value) + ((ownedItem.upgrade_armor.Value < 0) ? -1 : 0));
					UpgradeModule.ApplyAllUpgradesEngine(upgradedVehicle, Math.Abs(ownedItem.upgrade_engine.Value) + ((ownedItem.upgrade_engine.Value < 0) ? -1 : 0));
					item = ownedItem;
                }
			return upgradedVehicle;
        }

		/// <summary>
		/// Same computation as the overload above, without reporting the owned item.
		/// </summary>
		public static vehicle ApplyUpgradeParams(int iVehicleId)
		{
			var vehicle = StaticDb.Instance.vehicle[iVehicleId];
			vehicle upgradedVehicle = StaticDb.InstantiateVehicleRecord;
			upgradedVehicle.id.Value = vehicle.id.Value;
			upgradedVehicle.damage.Value = vehicle.damage.Value;
			upgradedVehicle.attackspeed.Value = vehicle.attackspeed.Value;
			upgradedVehicle.hardness.Value = vehicle.hardness.Value;
			upgradedVehicle.speed.Value = vehicle.speed.Value;
			upgradedVehicle.name.Value = vehicle.name.Value;
			upgradedVehicle.level.Value = vehicle.level.Value;
			upgradedVehicle.upgrade_table.Value = vehicle.upgrade_table.Value;
			upgradedVehicle.vehicle_class.Value = vehicle.vehicle_class.Value;
			foreach (item ownedItem in RcClient.Instance.Rc.Items)
				if (ownedItem.vehicle_id.Value == iVehicleId)
				{
					UpgradeModule.ApplyAllUpgradesTower(upgradedVehicle, Math.Abs(ownedItem.upgrade_tower.Value) + ((ownedItem.upgrade_tower.Value < 0) ? -1 : 0));
					UpgradeModule.ApplyAllUpgradesGun(upgradedVehicle, Math.Abs(ownedItem.upgrade_gun.Value) + ((ownedItem.upgrade_gun.Value < 0) ? -1 : 0));
					UpgradeModule.ApplyAllUpgradesArmor(upgradedVehicle, Math.Abs(ownedItem.upgrade_armor.Value) + ((ownedItem.upgrade_armor.Value < 0) ? -1 : 0));
					UpgradeModule.ApplyAllUpgradesEngine(upgradedVehicle, Math.Abs(ownedItem.upgrade_engine.Value) + ((ownedItem.upgrade_engine.Value < 0) ? -1 : 0));
				}
			return upgradedVehicle;
		}

		/// <summary>
		/// Returns false when no upgrade is active; otherwise opens the current upgrade dialog and
		/// returns true. The record for Level - 1 gives the required time, so 600 seconds required,
		/// a response 100 seconds ago and a TimeDiff of 20 leave 480 seconds.
		/// </summary>
		public bool CheckCurrentUpgrade()
		{
			if (MMO.Client.Unity.Allevik.Rc.Instance.ActiveUpgrade  == null) return false;
			var activeUpgrade = RcClient.Instance.Rc.ActiveUpgrade;

			var i = -1;
			for (var j = 0; j < m_vehicles.Count; ++j)
				if (m_vehicles[j].vehicle_id.Value == activeUpgrade.VehicleId)
				{
					i = j;
					break;
				}

			var vehicle = StaticDb.Instance.vehicle[activeUpgrade.VehicleId];
			var upgrade = RcClient.Instance.Rc.UpgradeManager.GetUpgrade(vehicle.upgrade_table.Value, RcClient.Instance.Rc.ActiveUpgrade.Level - 1);

			var duration = upgrade.required_time.Value;
			// Time.time is in seconds and the cast truncates, so 99.8 seconds counts as 99.
			var elapsed = (int)(Time.time - RcClient.Instance.Rc.ActiveUpgrade.ResponceTime);
			var left = duration - elapsed - RcClient.Instance.Rc.ActiveUpgrade.TimeDiff;
			
			ModalWindow window = null;
			CurrentUpgradeInfoView dlg = UIManager.Instance().ShowDialog<CurrentUpgradeInfoView>(m_currentUpgradeModal, string.Empty,
				modalWindow => window = modalWindow);
			// The dialog can end the upgrade at once; the panel then shows the selected type anew.
			dlg.Show(upgrade, window, delegate(IOperationHandler handler, EOpRet ret) { SelectUpgrade(m_upgradeInfoView.UpgradeType); });
			return true;
		}

		/// <summary>
		/// The sprite array order is armor, cannon, tower, engine, so it needs at least four
		/// entries; any other type gets null.
		/// </summary>
		Sprite GetUpgradeIcon( EUpgradeType type)
		{
			switch (type)
			{
				case EUpgradeType.eARMOR:
					return m_upgradeSprites[0];
				case EUpgradeType.eCANNON:
					return m_upgradeSprites[1];
				case EUpgradeType.eTOWER:
					return m_upgradeSprites[2];
				case EUpgradeType.eENGINE:
					return m_upgradeSprites[3];
			}

			return null;
		}

		#region ITransition

		public void FadeInSameView()
		{

		}

		/// <summary>
		/// Records each element's start position the first time it is seen, snaps the element to
		/// its hidden offset and tweens it back. For example, Footer first seen at (0, 40) jumps to
		/// (0, -62.5) and moves back to (0, 40) over m_animationTime, 0.35 seconds by default. Back
		/// navigation is then set up with the upper-cased EQUIP text.
		/// </summary>
		public void FadeIn(INavigator navigator, Transform previousPanel)
		{
			NavigationHelper.FadeIn(transform, previousPanel);

			if (m_startedPositions == null)
			{
			  m_startedPositions = new Dictionary<GameObject, Vector2>();
			}

			m_mainScreenElements.TurnOn<RectTransform>((RectTransform uiRect) =>
			{
				if (!m_startedPositions.ContainsKey(uiRect.gameObject))
				{
					m_startedPositions.Add(uiRect.gameObject, uiRect.anchoredPosition);
				}
				Vector2 anchoredPosition = m_startedPositions[uiRect.gameObject];
				string name = uiRect.gameObject.name;
			  uiRect.anchoredPosition = m_hidedPositions[name];;
			  uiRect.DOAnchorPos(anchoredPosition, m_animationTime).SetEase(m_easeType);
			});

			navigator.SetupBackNavigation(LocalizedText.GetText("EQUIP").ToUpper(), "equipment");
		}

		/// <summary>
		/// Slides each element to its hidden offset. NavigationHelper.FadeOut runs in each element
		/// tween's completion, so it is called once for each element tween.
		/// </summary>
		public void FadeOut()
		{
			m_mainScreenElements.TurnOff<RectTransform>((RectTransform uiRect) =>
			{
			  string name = uiRect.gameObject.name;

			  uiRect.DOAnchorPos(m_hidedPositions[name], m_animationTime)
						.SetEase(m_easeType)
						.OnComplete(delegate ()
			  {
			      NavigationHelper.FadeOut(transform);
			  });
			});
		}

		#endregion

	}
}
