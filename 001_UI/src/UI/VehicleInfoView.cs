/*
 * Shows one vehicle's details in a modal window and handles buying it or loading it into a slot.
 * SetData fills the name, level, class, description and four characteristic views, using the owned
 * item's clamped upgrade levels, or 0 when there is no item. CheckForPrice then picks between the
 * load button and the price button. OnBuyVehicle checks the chosen currency, sends the purchase,
 * fetches equipment slots for the new item and redraws through SetData. OnChangeSlot sends a slot
 * change and closes the window.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UI
{
	using System;
	using System.Linq;
	using MMO.Client.Unity.Operations;
	using MMO.Common;
	using MMO.Common.Operations;
	using Cl2Rc_GetEquipmentSlots = MMO.Client.Unity.Operations.Cl2Rc_GetEquipmentSlots;
	using Cl2Rc_TryToChangeSlot = MMO.Client.Unity.Operations.Cl2Rc_TryToChangeSlot;
	using Allevik;
	using StaticData;
	using UI.Arsenal;
	using Utils;

	public class VehicleInfoView : UIView<vehicle>
    {
        public Image m_classIcon;

        public Text m_nameText;

        public Text m_levelText;

        public Text m_tankClassName;

        public Image m_vehicleIcon;

        public Text m_descriptionText;

        public CharacteristicView m_armor;

        public CharacteristicView m_damage;

        public CharacteristicView m_attackSpeed;

        public CharacteristicView m_velocity;

        public Button m_priceButton;

        public Button m_loadButton;

        public Image m_coinsIcon;

        public Image m_cubesIcon;

        public Text m_priceText;

        public ModalWindow m_modalWindow;

        /// <summary>
        /// Keeps the key of the last levelup entry, in the dictionary's enumeration order, whose xp
        /// threshold the current Xp reaches; the key stays 1 when none does. That entry's name is
        /// parsed as the level, so a non-numeric name throws.
        /// </summary>
        private int PlayerLevel
        {
            get
            {
                long result = 1;

                foreach (var levelup in StaticDb.Instance.levelup)
                {
                    int currXp = RcClient.Instance.Rc.Xp;

                    if (currXp >= levelup.Value.xp.Value)
                    {
                        result = levelup.Key;
                    }
                }

                return int.Parse(StaticDb.Instance.levelup[result].name.Value);
            }
        }

        public override void SetData(vehicle data)
        {
            // Runs first; CheckForPrice and the handlers read m_data rather than the parameter.
            base.SetData(data);

            // Null when the player has no item for this vehicle, which selects the zero-upgrade
            // branch below.
            var vehicleItem = RcClient.Instance.Rc.Items.FirstOrDefault(item => item.vehicle_id.Value == data.id.Value);

            var levelText = LocalizedText.GetText("LABLE.VEHICLE_LIST.LEVEL");

            m_levelText.text = data.level.Value + " " + levelText.ToLower();
            m_classIcon.sprite = LevelObjects.Factory.Instance.GetVehicleClassSprite(data);

            m_nameText.text = TextUtils.VehicleName(data.id.Value, data.name.Value).ToUpper();

            m_descriptionText.text = LocalizedText.GetText("VEHICLE.DESCRIPTION_" + data.id.Value);

            // The description's parent is hidden when the localized description comes back null or
            // empty.
            m_descriptionText.transform.parent.gameObject.SetActive(!string.IsNullOrEmpty(m_descriptionText.text));

            m_tankClassName.text = LocalizedText.GetText("VEHICLE.TYPE_" + data.vehicle_class.Value);

            m_vehicleIcon.sprite = LevelObjects.Factory.Instance.GetVehicleSprite(data);

            if (vehicleItem == null)
            {
                m_armor.UpdateView(0, EUpgradeType.eARMOR, data.hardness.Value);

                m_damage.UpdateView(0, EUpgradeType.eCANNON, data.damage.Value);

                m_attackSpeed.UpdateView(0, EUpgradeType.eTOWER, data.attackspeed.Value);

                m_velocity.UpdateView(0, EUpgradeType.eENGINE, data.speed.Value);
            }
            else
            {
                // Each stored upgrade level is clamped against the vehicle's upgrade table before
                // being shown next to the base stat.
                m_armor.UpdateView(RcClient.Instance.Rc.UpgradeManager.ClampUpgradeValue(data.upgrade_table.Value, vehicleItem.upgrade_armor.Value),EUpgradeType.eARMOR,data.hardness.Value);

                m_damage.UpdateView(RcClient.Instance.Rc.UpgradeManager.ClampUpgradeValue(data.upgrade_table.Value, vehicleItem.upgrade_gun.Value),EUpgradeType.eCANNON,data.damage.Value); 

                m_attackSpeed.UpdateView(RcClient.Instance.Rc.UpgradeManager.ClampUpgradeValue(data.upgrade_table.Value, vehicleItem.upgrade_tower.Value),EUpgradeType.eTOWER,data.attackspeed.Value);

                m_velocity.UpdateView(RcClient.Instance.Rc.UpgradeManager.ClampUpgradeValue(data.upgrade_table.Value, vehicleItem.upgrade_engine.Value),EUpgradeType.eENGINE,data.speed.Value);

            }

            CheckForPrice();
        }

        void CheckForPrice()
        {
            // Items whose vehicle_id is null are skipped before the ids are compared.
            bool isBought = RcClient.Instance.Rc.Items.Where(item => !item.vehicle_id.IsNull).Any(item => item.vehicle_id.Value == m_data.id.Value);

            if (isBought)
            {
                // tank has been bought by player

                // is vehicle loaded?
                bool bIsVehicleInSlot = RcClient.Instance.Rc.VehicleSlots.Any(vehicleSlot => vehicleSlot == m_data.id.Value);

                // When the vehicle is owned, the price is hidden, and the load button appears only
                // while the vehicle is in none of the player's slots.
                m_priceButton.gameObject.SetActive(false);
                m_loadButton.gameObject.SetActive(!bIsVehicleInSlot);
            }
            else
            {
                // tank has not been bought by player
                m_loadButton.gameObject.SetActive(false);
                m_priceButton.gameObject.SetActive(true);

                // The price button stays disabled until PlayerLevel reaches the vehicle's level,
                // for example player level 3 against vehicle level 5.
                m_priceButton.interactable = PlayerLevel >= m_data.level.Value;

                // show the correct cost
                bool costInMoney = m_data.gold_price.Value > m_data.money_price.Value;
                // The larger price decides the currency: gold 200 with money 0 shows the coins
                // icon and 200, and gold 0 with money 500 shows the cubes icon and 500. Equal
                // prices fall to money.
                if (costInMoney)
                {
                    m_coinsIcon.gameObject.SetActive(true);
                    m_cubesIcon.gameObject.SetActive(false);

                    m_priceText.text = TextUtils.MoneyFormat(m_data.gold_price.Value);
                }
                else
                {
                    m_coinsIcon.gameObject.SetActive(false);
                    m_cubesIcon.gameObject.SetActive(true);

                    m_priceText.text = TextUtils.MoneyFormat(m_data.money_price.Value);
                }
            }
        }

        /// <summary>
        /// Handler for buy button
        /// </summary>
        public void OnBuyVehicle()
        {
            // check purchase ability
            if (m_data.gold_price.Value > m_data.money_price.Value)
            {
                // golds
                if (m_data.gold_price.Value > RcClient.Instance.Rc.Golds)
                {
                    // Uses the same currency choice as CheckForPrice. When the balance is short,
                    // the matching dialog opens, the modal closes and no request is sent.
                    UIManager.Instance().ShowDialogOfLackCoins(m_data.gold_price.Value);
                    m_modalWindow.Close();
                    return;
                }
            }
            else
            {
                // money
                if (m_data.money_price.Value > RcClient.Instance.Rc.Money)
                {
                    UIManager.Instance().ShowDialogOfLackCubes(m_data.money_price.Value);
                    m_modalWindow.Close();
                    return;
                }
            }

            // show process
            UIManager.Instance().ShowProcess();

            // try buy vehicle
            RcClient.Instance.Rc.TryBuyVehicle(m_data.id.Value, string.Empty, string.Empty, string.Empty, (handler, retCode) =>
            {
                // Any other handler type is ignored, and so is a failed purchase, apart from hiding
                // the process indicator.
                var operationHandler = handler as MMO.Client.Unity.Operations.TryBuyVehicle.Handler;
                if (operationHandler == null)
                {
                    UIManager.Instance().HideProcess();
                    return;
                }

                if (operationHandler.Response.m_bSuccess)
                {
                    // Only a successful purchase is reported to Google Analytics, with the
                    // vehicle's name as the label.
                    GoogleAnalytics.Client.SendEventHit("BuyTank", m_data.name.Value, string.Empty, -1);

                    // The final step for both paths below: it hides the indicator and redraws the
                    // view, so the bought vehicle shows its load button instead of its price.
                    System.Action exitAction = () =>
                    {
                        UIManager.Instance().HideProcess();
                        SetData(m_data);
                    };

                    // After purchase this item has been added to Rc
                    item newItem;
                    if (RcClient.Instance.Rc.TryToGetVehicleItem(operationHandler.Request.m_iVehicleId, out newItem))
                    {
                        // request equipment slots
                        Cl2Rc_GetEquipmentSlots.SendRequest(RcClient.Instance.Rc, newItem.id.Value, newItem.equipment_set_id.Value, (slotsHandler, ret) => exitAction());
                    }
                    else
                    {
                        // No item was found for the vehicle id, so the view is refreshed without
                        // requesting slots.
                        exitAction();
                    }
                }
                else
                {
                    UIManager.Instance().HideProcess();
                }
            });
        }

        public void OnChangeSlot()
        {
            // show process
            UIManager.Instance().ShowProcess();

            // Sends the name from set_type entry 1, this vehicle's id and the selected hangar slot
            // plus one. The reply is not checked, so the indicator is hidden and the window closed
            // whatever the result.
            Cl2Rc_TryToChangeSlot.SendRequest(RcClient.Instance.Rc, StaticDb.Instance.set_type[1].name.Value, m_data.id.Value, HangarController.SelectedSlot + 1, -1, (handler, ret) =>
            {
                UIManager.Instance().HideProcess();
                
                // Unity's bool conversion picks the assigned window, or UIManager's current modal
                // when none is set or it has been destroyed.
                if (m_modalWindow)
                {
                    m_modalWindow.Close();
                }
                else
                {
                    UIManager.Instance().CloseCurrentModalWindow();
                }
            });
        }
    }
}
