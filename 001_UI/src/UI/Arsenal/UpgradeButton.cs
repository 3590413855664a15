/*
 * Drives the timer overlay on one upgrade button, whose upgrade type is set in the inspector.
 * Refresh decides whether the overlay shows. With no active upgrade known, it sends a
 * TryStartUpgrade request and lets the reply decide. Otherwise it shows the overlay only when the
 * active upgrade matches this button's type and the current hangar vehicle. In the wait state,
 * Update recomputes the remaining time about once a second and hides the overlay when the upgrade
 * is gone, belongs to another vehicle, or runs out.
 */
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

namespace UI.Arsenal
{
    public class UpgradeButton : MonoBehaviour
    {
        public Text m_timer = null;
        public Image m_roundedTimer = null;

        public EUpgradeType m_eType;
        
		/// <summary>
		/// True while the overlay counts down. SwicthToWaitState sets it and Update clears it.
		/// </summary>
		private bool m_bWaitUpgrade = false;
		/// <summary>
		/// Time of the last Update pass that got past the throttle.
		/// </summary>
		private float m_previousTime;

		void Awake ()
		{
		    Refresh();
		    
		    // Set after Refresh, so the first timer pass comes a second after wake.
		    m_previousTime = Time.time;
		}
        
        public void Refresh()
        {
            m_timer.gameObject.SetActive(false);
            m_roundedTimer.gameObject.SetActive(false);

            if (Allevik.RcClient.Instance.Rc.ActiveUpgrade == null)
            {
                // While the request is pending the overlay stays hidden. OnResive_TryStartUpgrade
                // decides from the reply whether it appears.
                Cl2Rc_TryStartUpgrade.SendRequest(Allevik.RcClient.Instance.Rc, m_eType, HangarController.CurrentVehicleId, true, OnResive_TryStartUpgrade);
                return;
            }

            ActiveUpgrade activeUpgrade = Allevik.RcClient.Instance.Rc.ActiveUpgrade;
            if (activeUpgrade.UpgradeType != m_eType)
            {
                return;
            }

            if (activeUpgrade.VehicleId != HangarController.CurrentVehicleId)
            {
                return;
            }

            SwicthToWaitState();
        }

        /// <summary>
        /// Enters the wait state only when the call succeeded, the handler has the expected type,
        /// the response carries error code 0, and the client's active upgrade now matches this
        /// button's type and the current vehicle. Any other outcome leaves the overlay hidden.
        /// </summary>
        private void OnResive_TryStartUpgrade(IOperationHandler handler, EOpRet eRet)
		{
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

	    private void SwicthToWaitState()
	    {
	        m_bWaitUpgrade = true;

	        // Text starts empty because Update writes the first time figure, up to a second later.
	        m_timer.text = string.Empty;
	        m_timer.gameObject.SetActive(true);
	        m_roundedTimer.gameObject.SetActive(true);
	    }
		
		// Update is called once per frame
		void Update ()
		{
		    // Throttles the timer work to at most one pass per second.
		    if (Time.time - m_previousTime < 1.0f)
		    {
                return;
            }

            if (m_bWaitUpgrade)
            {
                if (Allevik.RcClient.Instance.Rc.ActiveUpgrade == null)
                {
                    m_bWaitUpgrade = false;
                    m_timer.gameObject.SetActive(false);
                    m_roundedTimer.gameObject.SetActive(false);

                    return;
                }
                // Only the vehicle is rechecked here. The type was matched when the wait state was
                // entered.
                if (Allevik.RcClient.Instance.Rc.ActiveUpgrade.VehicleId != HangarController.CurrentVehicleId)
                {
                    m_bWaitUpgrade = false;
                    m_timer.gameObject.SetActive(false);
                    m_roundedTimer.gameObject.SetActive(false);

                    return;
                }

                m_timer.gameObject.SetActive(true);
                m_roundedTimer.gameObject.SetActive(true);
                
                var vData = StaticDb.Instance.vehicle[HangarController.CurrentVehicleId];
                // The step comes from index Level - 1 of the vehicle's upgrade table. Remaining
                // seconds are its full time, minus whole seconds since the response time, minus
                // TimeDiff. For example, 300 full, 120.7 elapsed truncated to 120, and TimeDiff 5
                // give 175.
                var upgrade = Allevik.RcClient.Instance.Rc.UpgradeManager.GetUpgrade(vData.upgrade_table.Value, Allevik.RcClient.Instance.Rc.ActiveUpgrade.Level - 1);
                var iFullTime = upgrade.required_time.Value;
                var iElapsed = (int)(Time.time - Allevik.RcClient.Instance.Rc.ActiveUpgrade.ResponceTime);
                var timeLeft = iFullTime - iElapsed - Allevik.RcClient.Instance.Rc.ActiveUpgrade.TimeDiff;
                // The ring shows the share of time still left, so it empties as the upgrade runs:
                // 60 of 240 seconds left gives 0.25.
                var fillAmount = Mathf.Clamp01((float)timeLeft / (float)iFullTime);
                
                if (timeLeft >= 0)
                {
                    m_timer.text = Utils.TimeUtils.Time2Str(timeLeft);
                    m_roundedTimer.fillAmount = fillAmount;
                }
                else
                {
                    // Once the time left is negative the overlay is hidden and the wait ends. This
                    // class sends no request here.
                    m_timer.gameObject.SetActive(false);
                    m_roundedTimer.gameObject.SetActive(false);
                    
                    m_bWaitUpgrade = false;
                }
            }

		    // Updated after every pass that gets past the throttle, whether or not the button was
		    // waiting.
		    m_previousTime = Time.time;

        }
    }
}
