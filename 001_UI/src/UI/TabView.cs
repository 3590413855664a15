/*
 * Tab header that toggles a selection highlight, sets its label and runs one click handler, which
 * InvokeAction can also run without a click.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UI
{
    public class TabView : MonoBehaviour
    {
        public Button m_tabButton;
        public Image m_selectedContent;
        public Text m_tabText;

        UnityAction m_callback;

        public void ClearAndSetHandler(UnityAction callback)
        {
            // Earlier listeners are removed so a reused tab runs only the newest handler.
            m_tabButton.onClick.RemoveAllListeners();
            m_tabButton.onClick.AddListener(callback);

            m_callback = callback;
        }

        public void InvokeAction()
        {
            if (m_callback != null)
                m_callback();
        }

        public void Select()
        {
            m_selectedContent.gameObject.SetActive(true);
        }

        public void Deselect()
        {
            m_selectedContent.gameObject.SetActive(false);
        }

        public void SetText(string text)
        {
            m_tabText.text = text;
        }
    }
}
