/*
 * Fills a simple dialog. SetView sets the header and body text, hides each one that is empty and
 * hides the button. NameAndSetHandlerButton then shows the button with an uppercased label and a
 * single click handler. Every view field is optional, and a missing one is skipped.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace UI
{
    public class TextDialog : MonoBehaviour
    {
        public Text         m_header        = null;
        public Text         m_text          = null;
        public Button       m_button        = null;
        public Text         m_buttonText    = null;

        public void SetView(string header, string text)
	    {
            if (m_header != null)
            {
                m_header.text = header;
                m_header.gameObject.SetActive(!string.IsNullOrEmpty(header));
            }
            if (m_text != null)
            {
                m_text.text = text;
                m_text.gameObject.SetActive(!string.IsNullOrEmpty(text));
            }
            if (m_button != null)
            {
                m_button.gameObject.SetActive(false);
            }
	    }

        public void NameAndSetHandlerButton(string buttonName, UnityAction callback)
        {
            if (m_button == null)
            {
                return;
            }
            m_button.gameObject.SetActive(true);
            m_button.onClick.RemoveAllListeners();
            m_button.onClick.AddListener(callback);
            // buttonName must not be null, because it is uppercased here.
            m_buttonText.text = buttonName.ToUpper();
        }
    }    
}
