using UnityEngine;
using UnityEngine.UI;

namespace UI.Social.Chat
{
    /// <summary>
    /// One chat channel button of the chat view: the channel's id and name, its active and
    /// inactive markers, and the id of the last message shown from it.
    /// </summary>
    public class ChannelItemView : MonoBehaviour
    {
        public Button m_activationBtn;
        public Text m_channelName;
        public int m_chatChannelId;
        public Transform m_active;
        public Transform m_noactive;

        public int LastMessageId { get; set; }
    }
}
