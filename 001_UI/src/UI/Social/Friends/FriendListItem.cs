/*
 * Shows one friend row. Init stores the friend's id and name, and the Online setter switches the
 * online and offline markers. Update polls ChatView and the client each frame to show whether this
 * friend's chat is open and whether unread messages are waiting. Pressing the row opens a private
 * chat only while the friend is online.
 */
using MMO.Client.Unity.Allevik;
using MMO.Common.Operations;
using Allevik;
using UI.Social.Chat;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Social.Friends
{
    public class FriendListItem : MonoBehaviour
    {
        public Text m_name;
        public Transform m_online;
        public Transform m_offline;
        public Transform m_active;
        public ChatView m_chatView;
        public Transform m_noReadedMsg;
        private bool m_bIsOnline;

        public int Id { get; private set; }

        public string FriendName { get; private set; }

        public bool Online
        {
            get { return m_bIsOnline; }
            set
            {
                m_bIsOnline = value;
                m_online.gameObject.SetActive(value);
                m_offline.gameObject.SetActive(!value);
            }
        }

        public void Init(int id, string strName)
        {
            Id = id;
            FriendName = strName;
            m_name.text = FriendName;
        }
        
        void Update()
        {
            // Polled every frame, so the highlight follows any channel switch in ChatView.
            m_active.gameObject.SetActive(m_chatView.IsActive(Id));
            m_noReadedMsg.gameObject.SetActive(RcClient.Instance.Rc.NotReadedMessages.Contains(Id));
        }

        public void OnPress()
        {
            // Presses on offline friends are ignored.
            if (m_bIsOnline)
                m_chatView.OpenChannel(EChatMessageType.ePRIVATE, Id, FriendName);
        }
    }
}
