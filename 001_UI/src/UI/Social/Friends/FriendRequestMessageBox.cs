/*
 * Popup for incoming friend requests. It starts invisible and click-through, then fades in when
 * the server reports a request. OK sends the acceptance for the stored sender id, and Cancel only
 * hides the popup without sending anything.
 */
using System.Collections;
using MMO.Client.Unity.Operations;
using MMO.Client.Unity.Allevik;
using Allevik;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Social.Friends
{
    public class FriendRequestMessageBox : MonoBehaviour
    {
        public Text m_frienName;
        public CanvasGroup m_canvasGroup;
        /// <summary>
        /// Stays -1 until a request arrives; a later request overwrites it, so OK answers the most
        /// recent one.
        /// </summary>
        private int m_id = -1;
        public void Start()
        {
            // Alpha zero alone would still catch clicks, so interaction and raycast blocking are
            // turned off too.
            m_canvasGroup.alpha = 0.0f;
            m_canvasGroup.interactable = false;
            m_canvasGroup.blocksRaycasts = false;

            RcClient.Instance.Rc.OnAddFriendRequest += OnAddFriendRequest;
        }


        public void OnDestroy()
        {
            RcClient.Instance.Rc.OnAddFriendRequest -= OnAddFriendRequest;

        }
        public void OnPressOk()
        {
            Cl2Rc_AddFriendSuccess.SendRequest(RcClient.Instance.Rc, m_id, null);

            m_canvasGroup.interactable = false;
            m_canvasGroup.blocksRaycasts = false;
            m_canvasGroup.alpha = 0.0f;
        }
        public void OnPressCancel()
        {
            m_canvasGroup.interactable = false;
            m_canvasGroup.blocksRaycasts = false;
            m_canvasGroup.alpha = 0.0f;
        }

        void OnAddFriendRequest(MMO.Common.NetData.Rc2Cl_AddFriendRequest request)
        {
            m_frienName.text = request.m_senderName;
            m_id = request.m_senderAccId;
            StartCoroutine(AnimateShow());
        }

        /// <summary>
        /// Raises alpha by 0.05 every 0.05 seconds, so about 20 steps, roughly one second, reach
        /// the 0.99 threshold. The threshold avoids relying on float sums hitting exactly 1. The
        /// buttons become clickable only after the fade, when alpha is set to exactly 1.
        /// </summary>
        IEnumerator AnimateShow()
        {
            while (true)
            {
                yield return new WaitForSeconds(0.05f);
                m_canvasGroup.alpha += 0.05f;
                if(m_canvasGroup.alpha >= 0.99f)
                {
                    break;
                }
            }
            m_canvasGroup.interactable = true;
            m_canvasGroup.blocksRaycasts = true;
            m_canvasGroup.alpha = 1.0f;
        }
    }
}
