/*
 * Displays one codex grid cell: an icon and an upper-cased name, plus a button that
 * CodexController wires to open the entry's window.
 */
using UI.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Hangar.Codex
{
    public class CodexEntryView : MonoBehaviour
    {
        public Image m_icon;

        public Text m_name;

        public Button m_actionButton;

        public void SetView(Sprite iconSprite, string nameText)
        {
            m_icon.sprite = iconSprite;
            m_name.text = nameText.ToUpper();
        }
    }
}
