using UnityEngine;
using UnityEngine.UI;

namespace UI.Social.Chat
{
    /// <summary>
    /// Shown to chat moderators and admins for a message of the open channel: who wrote it and
    /// what, with the channel and the writer's account id.
    /// </summary>
    public class ChatBanHammerDlg : MonoBehaviour
    {
        public Text m_userName;
        public Text m_message;

        public int ChannelId { get; set; }
        public int AcclId { get; set; }

        public string UserName
        {
            get { return m_userName.text; }
            set { m_userName.text = value; }
        }

        public string Message
        {
            get { return m_message.text; }
            set { m_message.text = value; }
        }

        public void OnPressCancel()
        {
            gameObject.SetActive(false);
        }
    }
}
