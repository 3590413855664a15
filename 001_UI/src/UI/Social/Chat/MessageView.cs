/*
 * Represents one chat row. It holds the sender's account id and name and shows the time, text and
 * background color. Init builds a colored label and wires the row's two buttons back to the owning
 * ChatView. The name button inserts the sender's name into the input, and the menu button asks
 * ChatView for the moderation dialog, which only moderators and admins get.
 */
using MMO.Common.Operations;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Social.Chat
{
    public class MessageView : MonoBehaviour
    {
        public Text m_name;
        public Text m_message;
        public Text m_time;
        public Image m_bg;
        public CanvasGroup m_canvasGroup;
        public Button m_buttonShowMenu;
        public Button m_buttonCkickToName;
        private string m_strName;
        public int AccId { get; set; }
        /// <summary>
        /// Write-only; sets the background image color directly.
        /// </summary>
        public Color BgColor { set { m_bg.color = value; } }
        public string Name 
        { 
            get { return m_strName; }
            set { m_strName = value; }
        }
        /// <summary>
        /// Write-only; appends a colon to the shown label.
        /// </summary>
        public string LableName { set {m_name.text = value + ":"; }}
        public string Time { set {m_time.text = value;}}
        public string Message { get { return m_message.text; } set { m_message.text = value; }}
        public void Init(ChatView chat, int iAccType)
        {
            SetLableName(iAccType);
            m_buttonShowMenu.onClick.AddListener(() =>
            {
                chat.OnPressShowBanDlg(AccId, m_strName, m_message.text);
            });
            m_buttonCkickToName.onClick.AddListener(() =>
            {
                chat.OnPressName( Name);
            });
        }

        

        /// <summary>
        /// An empty name marks a system message, which gets a red System label; if its text starts
        /// with '!', the rest is a user's name and is wrapped in the localized ban text. Such
        /// messages need text, since Message[0] is read. Other names are colored for moderators and
        /// admins and left plain otherwise.
        /// </summary>
        private void SetLableName(int iAccType)
        {
            string name = Name;
            if (name == string.Empty)
            {
                name = "<color=#8E0306>System</color>";
                if (Message[0] == '!')
                {
                    string strCauser = Message.Substring(1);
                    Message = LocalizedText.GetText("SOCIAL.CHAT_BANNED_BEGIN") + " '" + strCauser + "' " + LocalizedText.GetText("SOCIAL.CHAT_BANNED_END");
                }
            }
            else
            {
                switch ((EAccountType)iAccType)
                {
                    case EAccountType.eCHAT_MODERATOR:
                        name = "<color=#6C4A8C>" + name + "</color>";
                        break;
                    case EAccountType.eADMIN:
                        name = "<color=#FF8019>" + name + "</color>";
                        break;
                }
            }
            LableName = name;
        }
    }
}
