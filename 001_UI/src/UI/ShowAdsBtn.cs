using Allevik;
using MMO.Client.Unity.Operations;
using MMO.Common;
using UnityEngine;
using UnityEngine.Advertisements;

namespace UI
{
    /// <summary>
    /// The hangar's advert gift button: shown while a token from the server is held and a
    /// rewarded video is ready. A finished video is reported with the token; the golds that the
    /// server then holds are the gift that the reward dialog shows.
    /// </summary>
    public class ShowAdsBtn : MonoBehaviour
    {
        /// <summary>
        /// The server's token for one video; it is spent when the video is shown.
        /// </summary>
        public string Token { get; set; }

        public void ShowCheck()
        {
            bool show = !string.IsNullOrEmpty(Token) && Advertisement.isSupported && Advertisement.IsReady("rewardedVideo");
            if (gameObject.activeSelf != show)
                gameObject.SetActive(show);
        }

        public void OnPressShow()
        {
            if (string.IsNullOrEmpty(Token) || !Advertisement.isSupported || !Advertisement.IsReady("rewardedVideo"))
                return;

            string token = Token;
            Token = null;
            ShowCheck();
            ShowOptions options = new ShowOptions
            {
                resultCallback = result =>
                {
                    if (result == ShowResult.Finished)
                        Cl2Rc_FinishRevardedAds.SendRequest(RcClient.Instance.Rc, token, true, OnFinishRevardedAds);
                }
            };
            Advertisement.Show("rewardedVideo", options);
        }

        void OnFinishRevardedAds(IOperationHandler handler, EOpRet ret)
        {
            var h = (Cl2Rc_FinishRevardedAds.Handler)handler;
            if (!h.Response.m_bSuccess)
                return;

            Core.Game.Instance.Gift = h.Response.m_golds;
            if (Core.Game.Instance.OnAdvGiftAvaliable != null)
                Core.Game.Instance.OnAdvGiftAvaliable();
        }
    }
}
