/*
 * Runs the detail panel for one upgrade type of the current hangar vehicle, switching between
 * three content groups: start (price and duration), progress (countdown and acceleration price)
 * and done (maxed). Select reads the item's level for the type, fills texts and icons, and picks
 * the group. PressStartUpgrade and PressEndUpgrade check the player's currency and send
 * TryStartUpgrade or TryEndUpgrade. Their reply handlers either move the panel into the wait state
 * or refresh it through Select. While waiting, Update recomputes the remaining time once a second
 * and sends TryEndUpgrade itself when time runs out.
 */
using System;
using MMO.Client.Unity.Operations;
using MMO.Common;
using MMO.Common.Operations;
using UnityEngine;
using MMO.Client.Unity.Allevik;
using StaticData;
using UI.Arsenal;
using UnityEngine.UI;
using Utils;
using Cl2Rc_TryStartUpgrade = MMO.Client.Unity.Operations.Cl2Rc_TryStartUpgrade;
using Cl2Rc_TryEndUpgrade = MMO.Client.Unity.Operations.Cl2Rc_TryEndUpgrade;

namespace UI.Arsenal
{
    public class UpgradeInfoView : MonoBehaviour
    {
        public Text m_name = null;
        public Image m_nameIcon = null;

        public Text m_info = null;
        public Text m_level = null;
        
        public Button m_buttonStartUpgrade = null;
        public Image m_iconPrice = null;
        public Text m_startPrice = null;
        public Text m_startTime = null;
        
        public Button m_buttonAccelerateUpgrade = null;
        public Text m_acceleratePrice = null;
        public Text m_progressTime = null;
        
        public bool m_isSmallView;

        /// <summary>
        /// Raised with the type after a TryEndUpgrade reply with return code 0.
        /// </summary>
        public Action<EUpgradeType> onUpgradeComplite;
        /// <summary>
        /// Raised right after PressStartUpgrade sends its request, before any reply arrives.
        /// </summary>
        public Action onUpgradeStart;
        
        /// <summary>
        /// Select hides all three groups and then shows one of them.
        /// </summary>
        public Transform m_startContent = null;
        public Transform m_progressContent = null;
        public Transform m_doneContent = null;
        /// <summary>
        /// Read by GetUpgradeSprite in the order armor, cannon, tower, engine.
        /// </summary>
        public Sprite[] m_upgradeIcons = null;
        /// <summary>
        /// Index 0 is shown for a coin price and index 1 for a money price.
        /// </summary>
        public Sprite[] m_priceIcons = null;

        
        private EUpgradeType m_eType;
        /// <summary>
        /// The item's raw upgrade value for the selected type. It may be negative, which
        /// CurrentUpgrade and the level label handle with Mathf.Abs.
        /// </summary>
        private int m_iCurrLevel;
        /// <summary>
        /// True while the progress group counts down. Update acts only when it is set.
        /// </summary>
        private bool m_bWaitUpgrade = false;
        private UpgradesController m_upgradesController = null;

        /// <summary>
        /// Table row whose stat columns give the gain shown in Select. The index is the absolute
        /// level, or one less when that level is already max. For example, a non-max level 2 reads
        /// row 2 and a maxed level 5 reads row 4.
        /// </summary>
        private StaticData.vehicle_upgrades CurrentUpgrade
        {
            get {
                StaticData.vehicle vData = StaticDb.Instance.vehicle[HangarController.CurrentVehicleId];
                int level = Mathf.Abs(m_iCurrLevel);
                bool isMax = Allevik.RcClient.Instance.Rc.UpgradeManager.UpgradeIsMax(vData.upgrade_table.Value, level);
                int index = isMax ? (level - 1) : level;

                return Allevik.RcClient.Instance.Rc.UpgradeManager.GetUpgrade(vData.upgrade_table.Value, index);
            }
        }

        public EUpgradeType UpgradeType { get { return m_eType; } }
        
        /// <summary>
        /// Hides every group and finds the UpgradesController that PressStartUpgrade needs. With no
        /// active upgrade it sends TryStartUpgrade with the flag true, and the reply can move the
        /// panel straight into the wait state. m_eType here is whatever the last Select set, or the
        /// enum default before any Select.
        /// </summary>
        public void OnEnable()
        {
			m_startContent.gameObject.SetActive (false);
			m_progressContent.gameObject.SetActive (false);
			m_doneContent.gameObject.SetActive (false);

			m_upgradesController = FindObjectOfType< UpgradesController >();
            if (Allevik.RcClient.Instance.Rc.ActiveUpgrade == null)
            {
                Cl2Rc_TryStartUpgrade.SendRequest(Allevik.RcClient.Instance.Rc, m_eType, HangarController.CurrentVehicleId, true, OnResive_TryStartUpgrade);
            }
        }

        public void Select(EUpgradeType eType, int iSelVehicleId)
        {
            m_bWaitUpgrade = false;

            m_eType = eType;

            m_info.gameObject.SetActive(true);

            // Set on every Select. SwicthToWaitState clears it when this panel's upgrade is in
            // progress.
            Allevik.RcClient.Instance.Rc.UpgradeManager.ForceFinishUpgrade = true;

            // Takes the first item with the selected vehicle id. If none matches, m_iCurrLevel
            // keeps the value from the previous Select.
            foreach (var item in Allevik.RcClient.Instance.Rc.Items)
            {
                if (item.vehicle_id.Value == iSelVehicleId)
                {
                    switch (m_eType)
                    {
                    case EUpgradeType.eTOWER:
                        m_iCurrLevel = item.upgrade_tower.Value;
                        break;
                    case EUpgradeType.eCANNON:
                        m_iCurrLevel = item.upgrade_gun.Value;
                        break;
                    case EUpgradeType.eARMOR:
                        m_iCurrLevel = item.upgrade_armor.Value;
                        break;
                    case EUpgradeType.eENGINE:
                        m_iCurrLevel = item.upgrade_engine.Value;
                        break;
                    }
                    break;
                }
            }

            StaticData.vehicle vData = StaticDb.Instance.vehicle[HangarController.CurrentVehicleId];

            bool isMax = Allevik.RcClient.Instance.Rc.UpgradeManager.UpgradeIsMax(vData.upgrade_table.Value, m_iCurrLevel);

            // The label shows the level to be reached. That is one above the current level unless
            // maxed, then clamped by the upgrade table, so a non-max level 3 shows 4 if the clamp
            // allows it.
            int level = Mathf.Abs(m_iCurrLevel) + (isMax ? 0 : 1);
            level = Allevik.RcClient.Instance.Rc.UpgradeManager.ClampUpgradeValue(vData.upgrade_table.Value, level);
            
            m_level.text = level.ToString();
            
            StaticData.vehicle_upgrades updadeData = CurrentUpgrade;
            int upgradeValue = 0;
            switch (eType)
            {
                case EUpgradeType.eARMOR:
                    upgradeValue = updadeData.armor.Value;
                    break;
                case EUpgradeType.eCANNON:
                    upgradeValue = updadeData.damage.Value;
                    break;
                case EUpgradeType.eTOWER:
                    upgradeValue = updadeData.attack_speed.Value;
                    break;
                case EUpgradeType.eENGINE:
                    upgradeValue = updadeData.velocity.Value;
                    break;
            }
            // The localization key is built from the enum name, so eARMOR gives
            // UPGRADE_INFO_eARMOR. The text is used as a format string for the gain.
            string tpl = LocalizedText.GetText("UPGRADE_INFO_" + eType.ToString());
            m_name.text = isMax ? LocalizedText.GetText("LABEL.UPGRADE_IS_MAX") : "+ " + upgradeValue;
            m_info.text = string.Format(tpl, upgradeValue);
            if (isMax)
            {
                m_doneContent.gameObject.SetActive(true);
            }
            
            m_nameIcon.sprite = GetUpgradeSprite(eType);

            // The panel counts as in progress only when the client's active upgrade has this type
            // and the current vehicle.
            bool IsActiveUpgrade = false;
            if (Allevik.RcClient.Instance.Rc.ActiveUpgrade != null)
            {
                ActiveUpgrade activeUpgrade = Allevik.RcClient.Instance.Rc.ActiveUpgrade;
                if (activeUpgrade.UpgradeType == m_eType)
                {
                    if (activeUpgrade.VehicleId == HangarController.CurrentVehicleId)
                    {
                        IsActiveUpgrade = true;
                    }
                }
            }
			// Скрываем все
			m_startContent.gameObject.SetActive (false);
			m_progressContent.gameObject.SetActive (false);
			m_doneContent.gameObject.SetActive (false);

            // An upgrade in progress takes priority over the max state, which takes priority over
            // the start view.
            if (IsActiveUpgrade)
            {
                SwicthToWaitState();
            }
            else if (isMax)
            {
                m_info.gameObject.SetActive(false);
                m_startContent.gameObject.SetActive(false);
                m_progressContent.gameObject.SetActive(false);
                m_doneContent.gameObject.SetActive(true);
            }
            else
            {
                m_startContent.gameObject.SetActive(true);
                
                m_buttonStartUpgrade.enabled = true;
                
				// Start price and duration come from row m_iCurrLevel itself, while the gain text
				// above came from CurrentUpgrade.
				StaticData.vehicle_upgrades data = Allevik.RcClient.Instance.Rc.UpgradeManager.GetUpgrade(vData.upgrade_table.Value, m_iCurrLevel);
                m_iconPrice.sprite = GetPriceIcon(data.price_coins.Value, data.price_money.Value);
                // Shows the larger of the two prices. On a tie the money price and icon are used.
                m_startPrice.text = (data.price_coins.Value > data.price_money.Value ? data.price_coins.Value : data.price_money.Value).ToString();
                m_startTime.text = Time2Str(data.required_time.Value);
            }
        }
        
        /// <summary>
        /// Returns without sending when the UpgradesController reports a current upgrade or the
        /// player lacks the currency. NotEnoughtCurrency shows the lack dialog itself.
        /// </summary>
        public void PressStartUpgrade()
        {
            if (m_upgradesController.CheckCurrentUpgrade())
            {
                return;
            }
            
            var vData = StaticDb.Instance.vehicle[HangarController.CurrentVehicleId];
            var data = Allevik.RcClient.Instance.Rc.UpgradeManager.GetUpgrade(vData.upgrade_table.Value, m_iCurrLevel);
            
            // Coins are charged only when the coin price is strictly larger, so 50 coins against 0
            // money charges 50 coins.
            bool isCoinsPrice = data.price_coins.Value > data.price_money.Value;
            int price = Mathf.Max(data.price_coins.Value, data.price_money.Value);
            if (NotEnoughtCurrency(isCoinsPrice, price))
            {
                return;
            }
            
            m_iconPrice.sprite = GetPriceIcon(data.price_coins.Value, data.price_money.Value);
            m_startPrice.text = (data.price_coins.Value > data.price_money.Value ? data.price_coins.Value : data.price_money.Value).ToString();

            // Button stays off until the reply comes.
            m_buttonStartUpgrade.enabled = false;
            // Sent with the flag false, unlike the true passed from OnEnable. The reply goes to
            // OnResive_TryStartUpgrade.
            Cl2Rc_TryStartUpgrade.SendRequest(Allevik.RcClient.Instance.Rc, m_eType, HangarController.CurrentVehicleId, false, OnResive_TryStartUpgrade);

            if (onUpgradeStart != null)
                onUpgradeStart.Invoke();
        }

        /// <summary>
        /// Needs a known active upgrade. Acceleration is always charged in money, priced by
        /// CalcAcceleratePrice from the seconds left, which are computed as in Update. The request
        /// names the active upgrade's type and item, not this panel's.
        /// </summary>
        public void PressEndUpgrade()
        {
            var vData = StaticDb.Instance.vehicle[HangarController.CurrentVehicleId];
            var upgrade = Allevik.RcClient.Instance.Rc.UpgradeManager.GetUpgrade(vData.upgrade_table.Value, Allevik.RcClient.Instance.Rc.ActiveUpgrade.Level - 1);
            var iFullTime = upgrade.required_time.Value;
            var iElapsed = (int)(Time.time - Allevik.RcClient.Instance.Rc.ActiveUpgrade.ResponceTime);
            var iTimeLeft = iFullTime - iElapsed - Allevik.RcClient.Instance.Rc.ActiveUpgrade.TimeDiff;

            if (NotEnoughtCurrency(false, CalcAcceleratePrice(iTimeLeft)))
            {
                return;
            }
            
			m_buttonAccelerateUpgrade.enabled = false;
            Cl2Rc_TryEndUpgrade.SendRequest(Allevik.RcClient.Instance.Rc, Allevik.RcClient.Instance.Rc.ActiveUpgrade.UpgradeType, Allevik.RcClient.Instance.Rc.ActiveUpgrade.ItemId, true, OnResive_TryEndUpgrade);
        }
        
        /// <summary>
        /// Re-enables the accelerate button first so it returns whatever the outcome. Only return
        /// code 0 ends the wait, reruns Select to show the new level and raises onUpgradeComplite.
        /// </summary>
        private void OnResive_TryEndUpgrade(IOperationHandler handler, EOpRet eRet)
        {
            m_buttonAccelerateUpgrade.enabled = true;
			if (eRet != EOpRet.SUCCESS) {
				return;
			}

			Cl2Rc_TryEndUpgrade.Handler requestHandler = handler as Cl2Rc_TryEndUpgrade.Handler;

		    if (requestHandler == null)
		    {
                return;
		    }
            else
            {
                if (requestHandler.Response.m_retCode == 0)
                {
                    m_bWaitUpgrade = false;

                    Select(m_eType, HangarController.CurrentVehicleId);

                    if (onUpgradeComplite != null)
                        onUpgradeComplite.Invoke(m_eType);
                }
            }
        }

        /// <summary>
        /// Also receives the reply to OnEnable's request. The start button is re-enabled before any
        /// check, so a failed or rejected request leaves it usable. The wait state follows only
        /// under the same conditions as in UpgradeButton.
        /// </summary>
        private void OnResive_TryStartUpgrade(IOperationHandler handler, EOpRet eRet)
        {
            m_buttonStartUpgrade.enabled = true;
			if (eRet != EOpRet.SUCCESS) {
				return;
			}

			Cl2Rc_TryStartUpgrade.Handler requestHandler = handler as Cl2Rc_TryStartUpgrade.Handler;

		    if (requestHandler == null)
		    {
                return;
		    }

			if (requestHandler.Response.m_iErrorCode != 0)
			{
			    return;
			}
            if (Allevik.RcClient.Instance.Rc.ActiveUpgrade.UpgradeType != m_eType)
            {
                return;
            }

            if (Allevik.RcClient.Instance.Rc.ActiveUpgrade.VehicleId != HangarController.CurrentVehicleId)
            {
                return;
            }
            
            SwicthToWaitState();
        }

        /// <summary>
        /// The accelerate button and time label start hidden. They become visible on the next
        /// Update pass past the throttle, which is the same pass that writes their text.
        /// </summary>
        private void SwicthToWaitState()
        {
            m_bWaitUpgrade = true;
            
            m_startContent.gameObject.SetActive(false);
            m_buttonAccelerateUpgrade.gameObject.SetActive(false);
            m_progressTime.gameObject.SetActive(false);
            
            m_buttonAccelerateUpgrade.enabled = true;
            m_progressContent.gameObject.SetActive(true);
            
            Allevik.RcClient.Instance.Rc.UpgradeManager.ForceFinishUpgrade = false;
        }

        /// <summary>
        /// Not set before the first Update, so it starts at 0 and the first pass runs once
        /// Time.time reaches one second.
        /// </summary>
        private float m_previousTime;

        void Update ()
        {
            if (Time.time - m_previousTime < 1.0f)
            {
                return;
            }

            if (m_bWaitUpgrade)
            {
                m_buttonAccelerateUpgrade.gameObject.SetActive(true);
                m_progressTime.gameObject.SetActive(true);
                
                var vData = StaticDb.Instance.vehicle[HangarController.CurrentVehicleId];
                // Remaining seconds: full time of row Level - 1, minus whole seconds since the
                // response time, minus TimeDiff.
                var upgrade = Allevik.RcClient.Instance.Rc.UpgradeManager.GetUpgrade(vData.upgrade_table.Value, Allevik.RcClient.Instance.Rc.ActiveUpgrade.Level - 1);
                var iFullTime = upgrade.required_time.Value;
                var iElapsed = (int)(Time.time - Allevik.RcClient.Instance.Rc.ActiveUpgrade.ResponceTime);
                var iTimeLeft = iFullTime - iElapsed - Allevik.RcClient.Instance.Rc.ActiveUpgrade.TimeDiff;
                
                // A zero full time is treated the same as an expired upgrade.
                if (iTimeLeft >= 0 && iFullTime > 0)
                {
                    m_progressTime.text = Time2Str(iTimeLeft);
                    m_acceleratePrice.text = CalcAcceleratePrice(iTimeLeft).ToString();

                }
                else
                {
                    m_bWaitUpgrade = false;
                    m_buttonAccelerateUpgrade.gameObject.SetActive(false);
                    m_progressTime.gameObject.SetActive(false);

                    // With the time gone, the panel asks to end the upgrade with the flag false,
                    // while paid acceleration passes true. The reply handler then refreshes the
                    // panel through Select.
                    Cl2Rc_TryEndUpgrade.SendRequest(Allevik.RcClient.Instance.Rc, Allevik.RcClient.Instance.Rc.ActiveUpgrade.UpgradeType, Allevik.RcClient.Instance.Rc.ActiveUpgrade.ItemId, false, OnResive_TryEndUpgrade);
                }
            }

            m_previousTime = Time.time;
        }

        public string Time2Str(int iTime)
        {
            return Utils.TimeUtils.Time2Str(iTime);
        }

        public Sprite GetUpgradeSprite(EUpgradeType type)
        {
            switch (type)
            {
                case EUpgradeType.eARMOR:
                    return m_upgradeIcons[0];
                case EUpgradeType.eCANNON:
                    return m_upgradeIcons[1];
                case EUpgradeType.eTOWER:
                    return m_upgradeIcons[2];
                case EUpgradeType.eENGINE:
                    return m_upgradeIcons[3];
            }
            // An enum value outside the four types gets no sprite.
            return null;
        }

        public Sprite GetPriceIcon(int coins, int money)
        {
            return coins > money ? m_priceIcons[0] : m_priceIcons[1];
        }
        
        /// <summary>
        /// Under ten minutes, including zero or negative seconds, costs 1. Above that, the price is
        /// 2 per full ten minutes: 600 s costs 2, 1500 s (25 min) costs floor(2.5) * 2 = 4, and 599
        /// s costs 1.
        /// </summary>
        public static int CalcAcceleratePrice(int seconds)
        {
            TimeSpan timeSpan = new TimeSpan(0, 0, seconds);
            if (timeSpan.TotalMinutes < 10)
            {
                return 1;
            }
            return Mathf.FloorToInt(((float)timeSpan.TotalMinutes / 10f)) * 2;
        }
        
        /// <summary>
        /// Coin prices are checked against Golds and other prices against Money, and a balance
        /// equal to the price is enough. When short, it opens the matching lack dialog with the
        /// price and returns true, so callers only need to return.
        /// </summary>
        public static bool NotEnoughtCurrency(bool isCoinsPrice, int price)
        {
            if (isCoinsPrice)
            {
                if (MMO.Client.Unity.Allevik.Rc.Instance.Golds < price)
                {
                    UIManager.Instance().ShowDialogOfLackCoins(price);
                    return true;
                }
            }
            else if (MMO.Client.Unity.Allevik.Rc.Instance.Money < price)
            {
                UIManager.Instance().ShowDialogOfLackCubes(price);
                return true;
            }
            return false;
        }
    }
}
