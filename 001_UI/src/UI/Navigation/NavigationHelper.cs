/*
 * Switches panels by their active state rather than animating them. FadeIn activates an optional
 * deep panel at full CanvasGroup alpha, then activates the current panel. It moves the current
 * panel to the end of its siblings, so it draws on top, only when the previous panel carries an
 * IDeepPanelMember component. FadeOut deactivates both panels.
 */
using UnityEngine;

namespace UI.Navigation
{
    public static class NavigationHelper
    {
        public static void FadeIn(Transform currentPanel, Transform previousPanel, Transform deepPanel = null)
        {
            if (deepPanel != null)
            {
                deepPanel.gameObject.SetActive(true);
                CanvasGroup c = deepPanel.GetComponent<CanvasGroup>();
                if (c != null)
                    c.alpha = 1;
            }
       
            currentPanel.gameObject.SetActive(true);

            if (previousPanel == null)
            {
                return;
            }

            if (previousPanel.GetComponent<IDeepPanelMember>() == null)
            {
                return;
            }
            
            currentPanel.SetAsLastSibling();
        }

        public static void FadeOut(Transform currentPanel, Transform deepPanel = null)
        {
            if (deepPanel != null)
            {
                deepPanel.gameObject.SetActive(false);
            }

            currentPanel.gameObject.SetActive(false);
        }
    }
}
