using UnityEngine;

namespace UI.Navigation
{
    /// <summary>
    /// The hangar's panel navigation as the panels see it: opening a panel by its name or its
    /// object, the header shown over a panel and where the back button leads.
    /// </summary>
    public interface INavigator
    {
        void OpenPanel(string panelName);

        void OpenPanel(GameObject panel);

        void SetPanelHeaderName(GameObject panel, string headerName);

        /// <summary>
        /// Shows the label on the back button, which then opens the named panel.
        /// </summary>
        void SetupBackNavigation(string label, string panelName);
    }
}
