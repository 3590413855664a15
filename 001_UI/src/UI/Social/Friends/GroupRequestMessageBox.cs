/*
 * Popup for group invitations, following the same pattern as the friend request box. It is hidden
 * and click-through at start and fades in when the server sends a group request. OK sends the
 * acceptance for the inviter's account id, and Cancel only hides the popup.
 */
using System.Collections;
using MMO.Client.Unity.Operations;
using MMO.Client.Unity.Allevik;
using MMO.Common.NetData;
using Allevik;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Social.Friends
{
    public class GroupRequestMessageBox : MonoBehaviour
    {
        public Text m_frienName;
        public CanvasGroup m_canvasGroup;
        /// <summary>
        /// Inviter's account id from the latest request; it stays 0 until one arrives, and a newer
        /// request replaces it.
        /// </summary>
        private int m_id;
        public void Start()
        {
            m_canvasGroup.alpha = 0.0f;
            m_canvasGroup.interactable = false;
            m_canvasGroup.blocksRaycasts = false;
            // Unsubscribed in OnDestroy so a destroyed popup is not called.
            RcClient.Instance.Rc.OnGroupRequest += OnGroupRequest;
      
        }
        public void OnDestroy()
        {
            RcClient.Instance.Rc.OnGroupRequest -= OnGroupRequest;
        }
        void OnGroupRequest(Rc2Cl_GroupRequest request)
        {
            m_frienName.text = request.m_name;
            m_id = request.m_accId;
            StartCoroutine(AnimateShow());
        }
        public void OnPressOk()
        {
            Cl2Rc_AddToGroupSuccess.SendRequest(RcClient.Instance.Rc, m_id, null);

            m_canvasGroup.interactable = false;
            m_canvasGroup.blocksRaycasts = false;
            m_canvasGroup.alpha = 0.0f;
        }
        public void OnPressCancel()
        {
            m_canvasGroup.blocksRaycasts = false;
            m_canvasGroup.interactable = false;
            m_canvasGroup.alpha = 0.0f;
        }

        /// <summary>
        /// Twenty steps of 0.05 alpha, 0.05 seconds apart, take about one second; the box becomes
        /// clickable only when the fade ends and alpha is set to exactly 1.
        /// </summary>
        IEnumerator AnimateShow()
        {
            while (true)
            {
                yield return new WaitForSeconds(0.05f);
                m_canvasGroup.alpha += 0.05f;
                if (m_canvasGroup.alpha >= 0.99f)
                {
                    break;
                }
            }
            m_canvasGroup.blocksRaycasts = true;
            m_canvasGroup.interactable = true;
            m_canvasGroup.alpha = 1.0f;
        }
    }
}
