using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace UI.Navigation
{
    /// <summary>
    /// The hangar's panel navigation: one panel open at a time over the hangar, opened by its name
    /// or its object, with a header over it and a back button that leads to the panel the open
    /// one names, or else to the panels opened before it, and at last back to the hangar.
    /// </summary>
    public class NavigationController : MonoBehaviour, INavigator
    {
        private const int c_historySize = 10;

        [Serializable]
        public class PanelInfo
        {
            public string m_name;
            public GameObject m_panel;
            /// <summary>
            /// Text key of the header shown over the panel.
            /// </summary>
            public string m_headerKey;
        }

        public PanelInfo[] m_panels;

        public Transform m_header;
        public Text m_headerName;
        public Button m_backButton;
        public Text m_backLabel;

        private GameObject m_currentPanel;
        private string m_backPanel;
        private readonly FixedStack<GameObject> m_history = new FixedStack<GameObject>(c_historySize);
        private readonly Dictionary<GameObject, string> m_headerNames = new Dictionary<GameObject, string>();

        private void Awake()
        {
            foreach (var panel in m_panels ?? new PanelInfo[0])
            {
                if (panel.m_panel != null)
                    panel.m_panel.SetActive(false);
            }

            m_backButton.onClick.RemoveAllListeners();
            m_backButton.onClick.AddListener(OnBack);
            UpdateHeader();
        }

        public void OpenPanel(string panelName)
        {
            PanelInfo info = FindPanel(panelName);
            if (info == null)
            {
                Debug.LogWarning("NavigationController: no panel " + panelName);
                return;
            }

            OpenPanel(info.m_panel);
        }

        public void OpenPanel(GameObject panel)
        {
            Open(panel, true);
        }

        public void SetPanelHeaderName(GameObject panel, string headerName)
        {
            m_headerNames[panel] = headerName;
            if (panel == m_currentPanel)
                UpdateHeader();
        }

        public void SetupBackNavigation(string label, string panelName)
        {
            m_backPanel = panelName;
            m_backLabel.text = label;
        }

        public void OnOpenCoinsShop()
        {
            ShopPanel.s_currentCategory = "coins";
            OpenPanel("shop");
        }

        public void OnOpenMoneyShop()
        {
            ShopPanel.s_currentCategory = "money";
            OpenPanel("shop");
        }

        public void OnUpgradeButton()
        {
            OpenPanel("upgrades");
        }

        /// <summary>
        /// The back button: the panel that the open one named, else the panel opened before it,
        /// else the hangar itself.
        /// </summary>
        public void OnBack()
        {
            if (!string.IsNullOrEmpty(m_backPanel))
            {
                PanelInfo info = FindPanel(m_backPanel);
                if (info != null)
                {
                    Open(info.m_panel, false);
                    return;
                }
            }

            GameObject previous = m_history.Pop();
            while (previous != null && previous == m_currentPanel)
                previous = m_history.Pop();

            if (previous != null)
                Open(previous, false);
            else
                CloseAll();
        }

        /// <summary>
        /// Hides the open panel and goes back to the hangar.
        /// </summary>
        public void CloseAll()
        {
            HidePanel(m_currentPanel);
            m_currentPanel = null;
            m_backPanel = null;
            m_history.Clear();
            UpdateHeader();
        }

        private void Open(GameObject panel, bool bRemember)
        {
            if (panel == null)
                return;

            ITransition transition = panel.GetComponent<ITransition>();
            if (panel == m_currentPanel)
            {
                if (transition != null)
                    transition.FadeInSameView();
                return;
            }

            GameObject previous = m_currentPanel;
            if (previous != null)
            {
                if (bRemember)
                    m_history.Push(previous);
                HidePanel(previous);
            }

            m_currentPanel = panel;
            // The panel names its back target while it fades in; without one the back button
            // leads to the panel before it.
            m_backPanel = null;
            m_backLabel.text = BackLabel();
            UpdateHeader();

            if (transition != null)
                transition.FadeIn(this, previous != null ? previous.transform : null);
            else
                panel.SetActive(true);
        }

        private static void HidePanel(GameObject panel)
        {
            if (panel == null)
                return;

            ITransition transition = panel.GetComponent<ITransition>();
            if (transition != null)
                transition.FadeOut();
            else
                panel.SetActive(false);
        }

        private PanelInfo FindPanel(string panelName)
        {
            if (m_panels == null)
                return null;

            return Array.Find(m_panels, p => p.m_name == panelName);
        }

        private string HeaderName(GameObject panel)
        {
            string name;
            if (m_headerNames.TryGetValue(panel, out name))
                return name;

            PanelInfo info = m_panels == null ? null : Array.Find(m_panels, p => p.m_panel == panel);
            if (info != null && !string.IsNullOrEmpty(info.m_headerKey))
                return LocalizedText.GetText(info.m_headerKey).ToUpper();

            return string.Empty;
        }

        private string BackLabel()
        {
            GameObject previous = m_history.Peek();
            return previous != null ? HeaderName(previous) : string.Empty;
        }

        private void UpdateHeader()
        {
            m_header.gameObject.SetActive(m_currentPanel != null);
            m_headerName.text = m_currentPanel != null ? HeaderName(m_currentPanel) : string.Empty;
        }
    }
}
