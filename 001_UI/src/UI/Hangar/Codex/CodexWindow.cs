/*
 * Fills the codex detail dialog with an entry's upper-cased title and its localized body text, and
 * makes the back button close the given modal window.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Hangar.Codex
{
    public class CodexWindow : MonoBehaviour
    {
        public Text m_header;

        public Text m_text;

        public Button m_backButton;

        public void Setup(StaticData.codex_entry data, ModalWindow modalWindow)
        {
            m_header.text = LocalizedText.GetText(data.name_key.Value).ToUpper();
            m_text.text = Core.TextLocalizer.Instance.GetText(data.text_key.Value);

            modalWindow.SetButtonClosable(m_backButton);
        }
    }
}
