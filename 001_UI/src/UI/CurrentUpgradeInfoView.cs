/*
 * Fills a modal window about the upgrade already in progress: a countdown of the remaining
 * seconds, the acceleration price for them, and a button that pays to finish now. Show computes
 * the time left from the client's active upgrade, starts the Countdown coroutine and rewires the
 * button. The countdown closes the window when it runs out.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using StaticData;
using MMO.Client.Unity.Operations;
using MMO.Common;
using UI.Arsenal;

namespace UI
{
    public class CurrentUpgradeInfoView : MonoBehaviour
    {
        public Text m_timeLeft = null;

        public Button m_accelerateButton = null;
        public Text m_acceleratePrice = null;

        private ModalWindow m_modalWindow;

        /// <summary>
        /// ActiveUpgrade must be set when this runs. The caller's callback receives the
        /// TryEndUpgrade reply.
        /// </summary>
        public void Show(vehicle_upgrades upgrade, ModalWindow window, System.Action<IOperationHandler, EOpRet> callback)
        {
            var iFullTime = upgrade.required_time.Value;
            var iElapsed = (int)(Time.time - Allevik.RcClient.Instance.Rc.ActiveUpgrade.ResponceTime);
            int timeLeft = iFullTime - iElapsed - Allevik.RcClient.Instance.Rc.ActiveUpgrade.TimeDiff;

            m_timeLeft.text = Utils.TimeUtils.Time2Str(timeLeft);
            
            m_modalWindow = window;
            
            StartCoroutine(Countdown(timeLeft));

            // Clearing first keeps repeated Show calls from stacking click handlers.
            m_accelerateButton.onClick.RemoveAllListeners();
            m_accelerateButton.onClick.AddListener(() =>
            {
                // The lambda shares iElapsed and timeLeft with Show and recomputes them at click
                // time, rather than using the values from when the window opened.
                iElapsed = (int)(Time.time - Allevik.RcClient.Instance.Rc.ActiveUpgrade.ResponceTime);
                timeLeft = iFullTime - iElapsed - Allevik.RcClient.Instance.Rc.ActiveUpgrade.TimeDiff;

                if (UpgradeInfoView.NotEnoughtCurrency(false, UpgradeInfoView.CalcAcceleratePrice(timeLeft)))
                {
                    // The window closes even when the player is short of money, after the lack
                    // dialog is shown.
                    m_modalWindow.Close();
                    return;
                }
                
                Cl2Rc_TryEndUpgrade.SendRequest(Allevik.RcClient.Instance.Rc, Allevik.RcClient.Instance.Rc.ActiveUpgrade.UpgradeType, Allevik.RcClient.Instance.Rc.ActiveUpgrade.ItemId, true, callback);
                
                m_modalWindow.Close();
            });
        }

        public void OnClose()
        {
            m_modalWindow.Close();
        }

        /// <summary>
        /// Counts down once per WaitForSeconds(1) from the given start, without rereading the
        /// active upgrade. The price shown is for the already decremented second: with 600 left,
        /// the first tick shows 600 and the price for 599, which is 1. A negative start closes the
        /// window at once.
        /// </summary>
        private IEnumerator Countdown(int timeLeft)
        {
            int time = timeLeft;
            while (time >= 0)
            {
                m_timeLeft.text = Utils.TimeUtils.Time2Str(time);
                time--;
                
                m_acceleratePrice.text = UpgradeInfoView.CalcAcceleratePrice(time).ToString();
                yield return new WaitForSeconds(1.0f);
            }

            m_modalWindow.Close();
        }
    }
}
