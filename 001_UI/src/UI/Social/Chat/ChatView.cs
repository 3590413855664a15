/*
 * Drives the chat panel. It switches between global channels, chosen from the m_channelsView
 * buttons, and private friend chats, opened through OpenChannel. It sends typed messages and shows
 * incoming ones as fading MessageView rows. The open channel is tracked by m_iActiveChannelId and
 * m_activeType, and ActivateChannel changes both: it leaves the previous global channel, enters
 * the new one and clears the rows. OnChatMessageResponce serves as both the live network handler
 * and the replay path for stored history, and it drops messages meant for other channels. A
 * channel id of 0 means nothing is open, and ToMainState returns to that state.
 */
using System;
using System.Collections;
using MMO.Client.Unity.Operations;
using MMO.Client.Unity.Allevik;
using MMO.Common;
using MMO.Common.NetData;
using MMO.Common.Operations;
using Allevik;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Cl2Rc_ChatMessage = MMO.Client.Unity.Operations.Cl2Rc_ChatMessage;
using Cl2Rc_ChatState = MMO.Client.Unity.Operations.Cl2Rc_ChatState;
using Cl2Rc_RemoveFriend = MMO.Client.Unity.Operations.Cl2Rc_RemoveFriend;
using Cl2Rc_TryAddToGroup = MMO.Client.Unity.Operations.Cl2Rc_TryAddToGroup;
namespace UI.Social.Chat
{
    public class ChatView : MonoBehaviour
    {
        /// <summary>
        /// Prefab cloned once per displayed message in OnNewMessage.
        /// </summary>
        public MessageView m_messagePref;
        /// <summary>
        /// Background for messages with an even id; m_secondMessageBg is used for odd ids, so ids 6
        /// and 7 get different colors.
        /// </summary>
        public Color m_firstMessageBg;
        public Color m_secondMessageBg;

        public RectTransform m_messagesList;
        public ScrollRect m_view;
        /// <summary>
        /// The InputField subclass declared below, whose onSubmit is hooked to OnSubmitMessage in
        /// Start.
        /// </summary>
        public Input m_input;
        public ChannelItemView[] m_channelsView;

        public Text m_headerChatName;
        public Text m_playerChatName;
        public ChatBanHammerDlg m_banHammerDlg;

        public Button m_addToGroupBtn;
        public Button m_removeFriendBtn;
        public Transform m_privateChatButtonsPanel;
        /// <summary>
        /// Raised with the friend's id after the server confirms a removal started from this view;
        /// FriendList rebuilds itself on it.
        /// </summary>
        public Action<int> OnFriendHasBeenRemoved;
        /// <summary>
        /// True only when a private chat with this id is open, so a global channel with the same id
        /// never matches; friend list items use this for their highlight.
        /// </summary>
        public bool IsActive(int iId)
        {
            if (m_activeType == EChatMessageType.eGLOBAL)
            {
                return false;
            }
            return m_iActiveChannelId == iId;
        }

        /// <summary>
        /// Zero means no channel is open; OnSubmitMessage refuses to send and ActivateChannel skips
        /// the leave request while it is zero.
        /// </summary>
        private int m_iActiveChannelId = 0;
        private int m_iMessagesCount = 0;
        private MessageView m_oldMessage;
        /// <summary>
        /// Set only when a global channel button is clicked; OnChatMessageResponce writes the
        /// newest global message id into it.
        /// </summary>
        private ChannelItemView m_activeChannelView;
        private EChatMessageType m_activeType;

        void Start()
        {
            GoogleAnalytics.Client.SendEventHit("Chat", "View", "UIView chat");
            m_addToGroupBtn.gameObject.SetActive(false);
            m_privateChatButtonsPanel.gameObject.SetActive(false);
            m_input.onSubmit += OnSubmitMessage;
            
            foreach (ChannelItemView item in m_channelsView)
            {
                // Copied into a local so each listener keeps its own item rather than sharing the
                // loop variable.
                ChannelItemView itemView = item;
                item.m_activationBtn.onClick.AddListener(() =>
                {
                    m_activeChannelView = itemView;
                    m_headerChatName.text = m_activeChannelView.m_channelName.text.ToUpper();
                    // ActivateChannel turns every channel highlight off, so the clicked item is
                    // highlighted only after it returns.
                    ActivateChannel(EChatMessageType.eGLOBAL, itemView.m_chatChannelId);
                    itemView.m_active.gameObject.SetActive(true);
                    itemView.m_noactive.gameObject.SetActive(false);
                });
            }
        }
        void OnEnable()
        {
            // Paired with OnDisable so a hidden panel receives no chat or friend-removal events.
            RcClient.Instance.Rc.OnChatMessageResponce += OnChatMessageResponce;
            RcClient.Instance.Rc.OnFriendRemove += OnRemoveFriendFromRcEvent;
            // Reopening a private chat rebuilds its rows from stored history, since
            // ActivateChannel clears the list.
            if (m_activeType != EChatMessageType.eGLOBAL)
                OpenChannel(m_activeType, m_iActiveChannelId, m_headerChatName.text);
        }
        void OnDisable()
        {
            RcClient.Instance.Rc.OnChatMessageResponce -= OnChatMessageResponce;
            RcClient.Instance.Rc.OnFriendRemove -= OnRemoveFriendFromRcEvent;
        }

        
        public void OpenChannel(EChatMessageType eType, int iChannelId, string strName)
        {
            m_headerChatName.text = strName.ToUpper();
            // For private chats the header shows a localized prompt and the friend's name goes to
            // m_playerChatName instead.
            if(eType == EChatMessageType.ePRIVATE)
            {
                m_headerChatName.text = LocalizedText.GetText("SOCIAL.SELECT_CHANNEL").ToUpper();
                m_playerChatName.text = strName;
            }
            // Must run before the replay so the active id and type are set; otherwise
            // OnChatMessageResponce would drop every stored message.
            ActivateChannel(eType, iChannelId);
            // Stored messages pass through the same handler as live ones, so filtering and read
            // marking happen in one place.
            foreach (var message in RcClient.Instance.Rc.GetChatMessages(iChannelId))
            {
                OnChatMessageResponce(message);
            }
        }

        public void OnPressAddToGroup()
        {
            // In a private chat the channel id is the friend's account id, so the invitation
            // targets the open friend.
            Cl2Rc_TryAddToGroup.SendRequest(RcClient.Instance.Rc, m_iActiveChannelId, null);
            m_addToGroupBtn.interactable = false;
            // Invoke finds the method by name, so renaming SetActiveInteractableBtn would leave
            // the button disabled; the delay is two seconds.
            Invoke("SetActiveInteractableBtn", 2);
        }
        public void OnRemoveFriend()
        {
            // Returns silently when the open channel id matches no known friend.
            FriendInfo friendForRemove = RcClient.Instance.Rc.Friends.Find((friend) =>
            {
                return friend.id == m_iActiveChannelId;
            });
            
            if (friendForRemove == null)
            {
                return;
            }

            string text = string.Format(LocalizedText.GetText("LABLE.FRIEND.DELETE"), friendForRemove.name);

            string header = LocalizedText.GetText("HEADER.FRIEND.DELETE");
            // Confirming sends the removal and disables both buttons, declining does nothing, and
            // the last callback swaps the dialog's button order.
            UIManager.Instance().ShowTextDialog(text, header,
                () =>
                {
                    Cl2Rc_RemoveFriend.SendRequest(RcClient.Instance.Rc, m_iActiveChannelId, OnRemoveFriendFromRc);
                    m_removeFriendBtn.interactable = false;
                    m_addToGroupBtn.interactable = false;
                    Invoke("SetActiveInteractableBtn", 2);
                },
                 LocalizedText.GetText("YES"),
                 () =>
                 {},
                 LocalizedText.GetText("NO"),
                 (textContent, window) =>
                 {
                     window.SwapButtons();
                 });
        }

        /// <summary>
        /// Response to the removal request; on failure nothing changes, the add button returns
        /// after the two-second timer and the remove button only when a private chat is activated
        /// again.
        /// </summary>
        private void OnRemoveFriendFromRc(IOperationHandler handler, EOpRet result)
        {
            Cl2Rc_RemoveFriend.Handler nativeHandler = (Cl2Rc_RemoveFriend.Handler) handler;

            if (!nativeHandler.Response.m_result)
            {
                return;
            }

            if (OnFriendHasBeenRemoved != null)
            {
                OnFriendHasBeenRemoved(nativeHandler.Request.m_id);
            }

            ToMainState();
        }

        /// <summary>
        /// Server removal event; the chat resets only if the removed friend's chat is the one open.
        /// </summary>
        private void OnRemoveFriendFromRcEvent(int friendId)
        {
            if (m_iActiveChannelId != friendId)
            {
                return;
            }
            ToMainState();
        }

        /// <summary>
        /// Re-enables only the add-to-group button; the remove button is re-enabled in
        /// ActivateChannel for private chats.
        /// </summary>
        private void SetActiveInteractableBtn()
        {
            m_addToGroupBtn.interactable =  true;
        }

        private void ActivateChannel(EChatMessageType eType, int iId)
        {
            switch (eType)
            {
                case EChatMessageType.ePRIVATE:
                {
                    m_privateChatButtonsPanel.gameObject.SetActive(true);
                    m_addToGroupBtn.gameObject.SetActive(true);
                    m_removeFriendBtn.interactable = true;
                }
                    break;
                default:
                {
                    m_addToGroupBtn.gameObject.SetActive(false);
                    m_privateChatButtonsPanel.gameObject.SetActive(false);
                }
                    break;
            }
            
            
            foreach (ChannelItemView item in m_channelsView)
            {
                item.m_active.gameObject.SetActive(false);
                item.m_noactive.gameObject.SetActive(true);
            }
            // Reads the previous id and type, so it must come before they are overwritten below;
            // private chats send no leave request.
            if(m_iActiveChannelId != 0 && m_activeType == EChatMessageType.eGLOBAL)
                Cl2Rc_ChatState.SendRequest(RcClient.Instance.Rc, m_iActiveChannelId, EChatSatet.LEAVE , 0, null);

            // Opening a private chat counts as reading it, which hides the friend item's unread
            // marker.
            if(eType != EChatMessageType.eGLOBAL)
                RcClient.Instance.Rc.NotReadedMessages.Remove(iId);
            m_iActiveChannelId = iId;
            m_activeType = eType;
            m_input.gameObject.SetActive(true);

            // E.g. switching from global channel 3 to global channel 5 sends LEAVE for 3, then
            // ENTER for 5.
            if (eType == EChatMessageType.eGLOBAL)
                Cl2Rc_ChatState.SendRequest(RcClient.Instance.Rc, m_iActiveChannelId, EChatSatet.ENTER, 0, null);
            m_messagesList.sizeDelta = new Vector2(m_messagesList.sizeDelta.x, 0);
            for (int i = 0; i < m_messagesList.childCount; i++)
                EntryPoint.AppEntry.DestroyGameObject(m_messagesList.GetChild(i).gameObject);
        }

        void OnDestroy()
        {
            // Mirrors the leave in ActivateChannel so an open global channel is left when the view
            // is destroyed.
            if (m_iActiveChannelId != 0 && m_activeType == EChatMessageType.eGLOBAL)
                Cl2Rc_ChatState.SendRequest(RcClient.Instance.Rc, m_iActiveChannelId,
                    EChatSatet.LEAVE, 0, null);
        }

        /// <summary>
        /// Runs from both the input field's submit and the Return key in Update; after a send the
        /// text is empty, so a second call in the same frame stops at the first check.
        /// </summary>
        public void OnSubmitMessage()
        {
            if (m_input.text.Length == 0 || m_iActiveChannelId == 0)
                return;

            // While banned in global chat the text is not sent; a local system row shows when the
            // ban ends, e.g. 30 minutes at 14:00 gives 14:30. The empty name makes MessageView
            // label it as System, and id 0 picks the first background.
            if (m_activeType == EChatMessageType.eGLOBAL && RcClient.Instance.Rc.ChatBannedMinutesTime > 0)
            {
                DateTime finalTime = DateTime.Now.AddMinutes(RcClient.Instance.Rc.ChatBannedMinutesTime);
                StartCoroutine(OnNewMessage(0, string.Empty, LocalizedText.GetText("SOCIAL.CHAT_BANNED") + finalTime.ToShortDateString() + " " + finalTime.ToShortTimeString(),
                    0, "--:--", (int) EAccountType.eADMIN));
                return;
            }

            GoogleAnalytics.Client.SendEventHit("Chat", "Message", "Send message");
            Cl2Rc_ChatMessage.SendRequest(RcClient.Instance.Rc, m_iActiveChannelId, m_activeType, m_input.text, 
                null);
            // Cleared only after a send; the banned path keeps the typed text.
            m_input.text = string.Empty;
        }

        /// <summary>
        /// Only chat moderators and admins get the ban dialog; for anyone else the menu button does
        /// nothing.
        /// </summary>
        public void OnPressShowBanDlg(int iAccId, string strName, string strMessage)
        {
            if (RcClient.Instance.Rc.AccountType != (int)EAccountType.eCHAT_MODERATOR && RcClient.Instance.Rc.AccountType != (int)EAccountType.eADMIN)
            {
                return;
            }
            m_banHammerDlg.Message = strMessage;
            m_banHammerDlg.UserName = strName;
            m_banHammerDlg.ChannelId = m_iActiveChannelId;
            m_banHammerDlg.AcclId = iAccId;
            m_banHammerDlg.gameObject.SetActive(true);
        }

        private void OnChatMessageResponce(SChatMessage message)
        {
            // Messages for another channel or of another type are ignored.
            if (m_iActiveChannelId != message.m_iChannelId  || m_activeType != message.m_eType)
                return;
            // Global messages update the channel view's newest id, and private ones mark the chat
            // read because it is on screen.
            if (message.m_eType == EChatMessageType.eGLOBAL)
                m_activeChannelView.LastMessageId = message.m_iMessageId;
            if(message.m_eType != EChatMessageType.eGLOBAL)
                RcClient.Instance.Rc.NotReadedMessages.Remove(message.m_iChannelId);
            StartCoroutine( OnNewMessage(message.m_iAccId, message.m_strName, message.m_strMessage, 
                    message.m_iMessageId, message.m_strTime, message.m_iAccountType));

        }

        /// <summary>
        /// Creates one row and fades it in as a coroutine, so several rows can fade at once.
        /// </summary>
        IEnumerator OnNewMessage(int iAccId, string strName, string strMessage, int id, string strTime, int iAccType)
        {
            MessageView message = Instantiate(m_messagePref);
            message.AccId = iAccId;
            message.Name = strName;
            message.Time = strTime;
            message.Message = strMessage;
            message.m_canvasGroup.alpha = 0.0f;
            message.transform.SetParent(m_messagesList.transform, false);
            // Alternation follows the message id, not the row position, so rows alternate only
            // when ids are consecutive.
            message.BgColor = (id % 2 == 0 ? m_firstMessageBg : m_secondMessageBg);
            // Runs after Name and Message are set, because Init builds the label from them and may
            // rewrite a system message.
            message.Init(this, iAccType);
            // The newest row goes to the top of the list.
            message.transform.SetAsFirstSibling();

            m_oldMessage = message;
            yield return null;
            while (true)
            {
                // Alpha grows by the frame time, so the fade lasts about one second at any frame
                // rate, e.g. about 60 frames at 60 fps.
                yield return null;
                // The row can be destroyed mid-fade when the list is cleared; Unity's null check
                // on the destroyed component ends the loop.
                if (message.m_canvasGroup == null)
                {
                    break;
                }
                message.m_canvasGroup.alpha += Time.deltaTime;
                if (message.m_canvasGroup.alpha >= 1.0f)
                {
                    message.m_canvasGroup.alpha = 1.0f;
                    break;
                }
            }
        }

        /// <summary>
        /// At the start of empty input the name becomes "name, "; otherwise " name " is appended.
        /// </summary>
        public void OnPressName(string strName)
        {
            if(m_input.text.Length == 0)
                m_input.text += strName + ", ";
            else
                m_input.text += " " + strName + " ";
        }
        /// <summary>
        /// Hides the private buttons, resets the id to zero so sending is blocked, restores the
        /// header from its LocalizedText key and removes the rows; the active type is left
        /// unchanged.
        /// </summary>
        public void ToMainState()
        {
            m_addToGroupBtn.gameObject.SetActive(false);
            m_privateChatButtonsPanel.gameObject.SetActive(false);
            m_iActiveChannelId = 0;
            m_headerChatName.text = LocalizedText.GetText(m_headerChatName.GetComponent<LocalizedText>().m_strKey).ToUpper();
            for (int i = 0; i < m_messagesList.childCount; i++)
                EntryPoint.AppEntry.DestroyGameObject(m_messagesList.GetChild(i).gameObject);
        }

        /// <summary>
        /// The Return key submits even when the input field is not focused.
        /// </summary>
        void Update()
        {
            if (UnityEngine.Input.GetKeyDown(KeyCode.Return))
                OnSubmitMessage();
        }
    }

    /// <summary>
    /// InputField that raises onSubmit after the base submit handling.
    /// </summary>
    public class Input : InputField
    {
        public Action onSubmit;
        public override void OnSubmit(UnityEngine.EventSystems.BaseEventData eventData)
        {
            base.OnSubmit(eventData);
            if(onSubmit != null)
                onSubmit();
        }
    }
}
