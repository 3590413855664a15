/*
 * Fills the end-of-game dialog with the soft and hard currency rewards for the player's current
 * level. It also shows either a premium countdown or a basic account label. Init runs from
 * OnEnable, but m_inited makes it run only once per instance, so rewards, labels and the countdown
 * coroutine are set up on the first enable only. OnExit hides the dialog and may show an
 * interstitial ad. It then counts the battle, ends the game and loads the MainHangar scene.
 */
using System;
using System.Collections;
using MMO.Client.Unity.Allevik;
using StaticData;
using UnityEngine;
using UnityEngine.UI;
using UI;

public class EmptyAmmoFinalDlg : MonoBehaviour
{
    public Text hardReward;
    public Text softReward;
    public Button m_exit;
    public Text m_vipTimerText;
    public Text m_basicAccountText;

    private bool m_inited;

    private static int s_BattlesStartCount = 0;

    void OnEnable()
    {
        Init();
    }

    public void Init()
    {
        if (m_inited)
            return;

        m_inited = true;
        // Определяем ресурсы выдающиеся за прохождение (пока по точной уровню игрока, лейбл вида LEVEL_#).
        foreach (var row in StaticDb.Instance.levelup)
        {
            // Each levelup row is compared. When no row matches, both reward texts keep whatever
            // they held before. When several rows match, the last one wins.
            if (row.Value.name.Value.Equals(Core.Game.Instance.Xp2LevelName(Core.Game.Instance.NetGame.Avatar.Xp)))
            {
                // Количество выдаваемой мягкой валюты.
                var reward = row.Value.coins_endgame_reward.Value;
                if (reward > 0)
                {
                    if (!softReward.transform.parent.gameObject.activeSelf)
                        softReward.transform.parent.gameObject.SetActive(true);

                    softReward.text = "+" + reward;
                }
                else
                {
                    // A zero or negative reward hides the text's parent object instead of showing
                    // "+0".
                    softReward.transform.parent.gameObject.SetActive(false);
                }

                // Количество выдаваемой жесткой валюты.
                reward = row.Value.money_endgame_reward.Value;
                if (reward > 0)
                {
                    if (!hardReward.transform.parent.gameObject.activeSelf)
                        hardReward.transform.parent.gameObject.SetActive(true);

                    hardReward.text = "+" + reward;
                }
                else
                {
                    hardReward.transform.parent.gameObject.SetActive(false);
                }
            }
        }

        // Premium status here is the expiry time compared with UTC now, while OnExit asks
        // Utils.IAP instead.
        var isVipUser = Allevik.RcClient.Instance.Rc.VipExpires > DateTime.UtcNow;
        m_vipTimerText.gameObject.SetActive(isVipUser);
        m_basicAccountText.gameObject.SetActive(!isVipUser);

        if(isVipUser)
        {
            StartCoroutine(UpdateVipTimer());
        }        
    }

    private IEnumerator UpdateVipTimer()
    {
        m_vipTimerText.text = string.Empty;

        // The clock is read only once here. The loop then counts down by one per second instead of
        // re-reading the expiry, and an expiry already past leaves the text empty.
        var secondsLeft = (int)(Allevik.RcClient.Instance.Rc.VipExpires - DateTime.UtcNow).TotalSeconds;

        while (secondsLeft > 0)
        {
            var time = new TimeSpan(TimeSpan.TicksPerSecond * secondsLeft);
            // For example, 90061 seconds is 1 day, 1 hour, 1 minute and 1 second, shown as 01 days
            // followed by 01:01:01.
            m_vipTimerText.text = string.Format("PREMIUM: {0} {1:D2} {2} {3:D2}:{4:D2}:{5:D2}", 
                LocalizedText.GetText("LEFT").ToUpper(),
                time.Days,
                LocalizedText.GetText("DAYS_SHORT"),
                time.Hours,
                time.Minutes, 
                time.Seconds);

            secondsLeft--;
            yield return new WaitForSeconds(1f);
        }
    }

    void OnDestroy()
    {
    }

    public void OnExit()
    {
        gameObject.SetActive(false);

        // An interstitial ad is shown to players who are not VIP according to Utils.IAP, and also
        // whenever AccountId equals 1.
        if (!Utils.IAP.Instance.IsVipUser() || Allevik.RcClient.Instance.Rc.AccountId == 1)
        {
            UM_AdManager.ShowInterstitialAd();
        }
        StocksController.BattleCounter++;
        Core.Game.Instance.EndGame();
        UIManager.Instance().LoadScene("MainHangar");
    }
}
