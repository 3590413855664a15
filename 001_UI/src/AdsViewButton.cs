/*
 * Drives one rewarded-video button in an ads chain. SetView fills the reward labels from a static
 * data row. Enable polls ad readiness every 0.2 s, shows a loading marker and asks the server to
 * start a rewarded session, keeping the returned token. ShowAds plays the Unity Ads
 * "rewardedVideo" placement; a finished view reports the token and then requests the chain award
 * for m_data. Disable stops the polling and runs a per-second countdown that raises
 * OnCooldownFinish when it ends, so SetView must run before an award can be requested.
 */
using System;
using System.Collections;
using MMO.Client.Unity;
using MMO.Client.Unity.Operations;
using MMO.Common;
using MMO.Common.Operations;
using Allevik;
using UI;
using UI.Animations;
using UI.Extensions;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Utils;
using Cl2Rc_FinishRevardedAds = MMO.Client.Unity.Operations.Cl2Rc_FinishRevardedAds;
using Cl2Rc_StartRevardedAds = MMO.Client.Unity.Operations.Cl2Rc_StartRevardedAds;
using Cl2Rc_TryToGetChainAward = MMO.Client.Unity.Operations.Cl2Rc_TryToGetChainAward;

public class AdsViewButton : MonoBehaviour
{

    #region Private Fields

    private StaticData.ads_chain    m_data;

    #endregion

    #region Public Fields

    public Button                   m_button;
    public Text                     m_timer;
    public Text                     m_coins;
    public Text                     m_money;
    public Transform                m_loadingContainer;

    public Action                   OnCooldownFinish;

    public bool                     isViewed;

    #endregion

    #region Private Methods

    void OnEnable()
    {
    }

    #endregion

    #region Public Methods

    public void SetView(StaticData.ads_chain data)
    {
        m_data = data;

        m_coins.text = m_data.coins_reward.Value.ToString();
        m_money.text = m_data.money_reward.Value.ToString();
    }

    private string m_token;
    public void Enable()
    {
        // Polling keeps the button's interactable state matched to ad readiness until Disable
        // cancels it.
        InvokeRepeating("CheckVideoAvaliable", 0.2f, 0.2f);
        // Stops any running countdown so it cannot rewrite the timer text or raise
        // OnCooldownFinish after re-enabling.
        if (m_timerCor != null)
        {
            StopCoroutine(m_timerCor);
            
        }
        m_timer.text = string.Empty;
        ShowLoading();

        // The token in the response is later sent with the finish report from ShowAds and
        // OnDisable; until it arrives m_token keeps its previous value.
        Cl2Rc_StartRevardedAds.SendRequest(RcClient.Instance.Rc, "chain", delegate(IOperationHandler handler, EOpRet ret)
            {
                Cl2Rc_StartRevardedAds.Handler h = (Cl2Rc_StartRevardedAds.Handler)handler;
                m_token = h.Response.m_token;

                // Forced on, then at once recomputed from ad readiness, so the final state shows
                // whether a video is ready.
                m_button.interactable = true;
                CheckVideoAvaliable();
                HideLoading();
            });
    }

    public void Disable(int secondsLeft)
    {
        CancelInvoke("CheckVideoAvaliable");
        
        m_button.interactable = false;
        if (m_timerCor != null)
        {
            StopCoroutine(m_timerCor);
        }

        // Zero or negative seconds only clears the timer; no countdown starts and OnCooldownFinish
        // is not raised.
        if (secondsLeft <= 0)
        {
            m_timer.text = string.Empty;
            return;
        }

        m_timerCor = StartCoroutine(UpdateTimer(secondsLeft));
    }

    private Coroutine m_timerCor;
    /// <summary>
    /// Ticks once a second: with secondsLeft 3 it shows 3, 2 and 1 over about three seconds, then
    /// clears the text and raises OnCooldownFinish; isViewed stays true while it ticks.
    /// </summary>
    private IEnumerator UpdateTimer(int secondsLeft)
    {
        int time = secondsLeft;
        while (time > 0)
        {
            m_timer.text = TimeUtils.Time2Str(time);
            isViewed = true;
            --time;
            yield return new WaitForSeconds(1f);
        }
        isViewed = false;
        m_timer.text = string.Empty;

        if (OnCooldownFinish != null)
        {
            OnCooldownFinish();
        }
    }

    public void ShowAds()
    {
        if (Advertisement.isSupported && Advertisement.IsReady("rewardedVideo"))
        {
            ShowOptions options = new ShowOptions() {resultCallback = (ShowResult sr) =>
            {
                // Only a Finished result is reported; skipped or failed views send nothing to the
                // server.
                if (sr == ShowResult.Finished)
                {
                    GoogleAnalytics.Client.SendEventHit("Ads", "UnityAds", "Finished", -1, false);
                    Cl2Rc_FinishRevardedAds.SendRequest(RcClient.Instance.Rc, m_token, true, Rc_OnFinishRevardedAds);
                }
            }};
            GoogleAnalytics.Client.SendEventHit("Ads", "UnityAds", "Start", -1, false);
            Advertisement.Show("rewardedVideo", options);
        }
    }

    void Rc_OnFinishRevardedAds(IOperationHandler handler, EOpRet opRet)
    {
        var finishHandler = ((Cl2Rc_FinishRevardedAds.Handler)handler);
        // The award is requested only after the server accepts the finish report.
        if (!finishHandler.Response.m_bSuccess)
        {
            return;
        }

        UIManager.Instance().ShowProcess();
        // ShowProcess and HideProcess bracket the award request; the callback does not inspect the
        // result.
        Cl2Rc_TryToGetChainAward.SendRequest(RcClient.Instance.Rc, m_data.id.Value, delegate(IOperationHandler operationHandler, EOpRet ret)
        {
            UIManager.Instance().HideProcess();
        });
    }

    void HideLoading()
    {
        m_loadingContainer.gameObject.SetActive(false);
    }

    void ShowLoading()
    {
        m_loadingContainer.gameObject.SetActive(true);
    }

    void OnDisable()
    {
        // Whenever the component is disabled, the current token is reported as finished with no
        // callback.
        Cl2Rc_FinishRevardedAds.SendRequest(RcClient.Instance.Rc, m_token, true, null);
    }


    void CheckVideoAvaliable()
    {
        m_button.interactable = Advertisement.isSupported && Advertisement.IsReady("rewardedVideo");
    }
    #endregion
}
