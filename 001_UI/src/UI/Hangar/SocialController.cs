/*
 * Shows a yes/no dialog when the server connection reports an incoming friend request or group
 * invitation, and sends the acceptance back over the same connection. The handlers are attached in
 * Awake and detached in OnDestroy, so the connection's events stop calling this component once it
 * is destroyed. Declining sends nothing.
 */
using MMO.Client.Unity.Operations;
using Allevik;
using UnityEngine;
using UnityEngine.Events;

namespace UI.Hangar {
    public class SocialController : MonoBehaviour {
        /// <summary>
        /// Shared no-op for every "No" button, so declining a request sends no reply.
        /// </summary>
        static readonly UnityAction s_emptyAction = () => {};

        void Awake() {
            RcClient.Instance.Rc.OnAddFriendRequest += OnAddFriendRequest;
            RcClient.Instance.Rc.OnGroupRequest += OnGroupRequest;
        }

        void OnDestroy() {
            RcClient.Instance.Rc.OnAddFriendRequest -= OnAddFriendRequest;
            RcClient.Instance.Rc.OnGroupRequest -= OnGroupRequest;
        }

        void OnAddFriendRequest(MMO.Common.NetData.Rc2Cl_AddFriendRequest request)
        {
            var topText = string.Format("{0} {1}", request.m_senderName, LocalizedText.GetText("MSG.ADD_FRIEND"));
            var bottomText = LocalizedText.GetText("BUTTON.ADD_TO_FRIEND") + "?";

            UIManager.Instance().
                ShowTextDialog(topText, bottomText, () => { 
                    // The lambda captures the request, so the sender's account id is sent only if
                    // the player presses Yes.
                    Cl2Rc_AddFriendSuccess.SendRequest(Allevik.RcClient.Instance.Rc, request.m_senderAccId);
                }, LocalizedText.GetText("YES"), s_emptyAction, LocalizedText.GetText("NO"));
        }

        void OnGroupRequest(MMO.Common.NetData.Rc2Cl_GroupRequest request)
        {
            var topText = string.Format("{0} {1}", request.m_name, LocalizedText.GetText("MSG.ADD_TO_GROUP"));
            var bottomText = LocalizedText.GetText("ACCEPT") + "?";

            UIManager.Instance().
                ShowTextDialog(topText, bottomText,() => { 
	                // The group invite is accepted by sending back the account id carried in the
	                // invitation.
	                Cl2Rc_AddToGroupSuccess.SendRequest(Allevik.RcClient.Instance.Rc, request.m_accId);           
                }, LocalizedText.GetText("YES"), s_emptyAction, LocalizedText.GetText("NO"));
        }
    }
}
