/*
 * Opens the device's mail client with a prefilled support message when the attached Button is
 * clicked. The subject starts with the device's unique identifier. The body appends the device
 * model, the operating system and a fixed prompt line, and each part is escaped for use in a
 * mailto link.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    namespace Buttons
    {

        [RequireComponent(typeof(Button))]
        public class Support : MonoBehaviour
        {
            public readonly string Mail = "support@helpdesk.example";


            public string m_strSubject;
            public string m_strBody;

            void Start()
            {
                Button btn = GetComponent<Button>();
                // Start adds this handler and OnDestroy removes the same method, so the button has
                // one listener for the object's lifetime.
                btn.onClick.AddListener(OnClick);
            }

            void OnDestroy()
            {
                Button btn = GetComponent<Button>();
                btn.onClick.RemoveListener(OnClick);
            }

            private void OnClick()
            {
                string subject = MyEscapeURL(SystemInfo.deviceUniqueIdentifier.ToString() + " / " + m_strSubject);
                string body = MyEscapeURL(m_strBody + " FROM:" + SystemInfo.deviceModel + " " + SystemInfo.operatingSystem + "\n Расскажите нам о Вашей проблеме: ");
                Application.OpenURL("mailto:" + Mail + "?subject=" + subject + "&body=" + body);
            }

            private string MyEscapeURL(string url)
            {
                return WWW.EscapeURL(url).Replace("+", "%20");
            }
        }

    }

}
