/*
 * Tab button for one codex group; Group returns the lowercase enum name, the same form used as
 * keys in the controller's tab name mapping.
 */
using UI.Extensions;

namespace UI.Hangar.Codex
{
    public class CodexTabView : TabView
    {
        public enum CodexType
        {
            WORLD,
            FAQ,
            INTERFACE,
            EVENTS,
            SOCIAL
        }

        public CodexType m_groupTab;

        public string Group
        {
            get { return m_groupTab.ToString().ToLower(); }
        }
    }
}
