using UnityEngine;

namespace UI.Navigation
{
    /// <summary>
    /// A hangar panel's own showing and hiding, run by the navigator.
    /// </summary>
    public interface ITransition
    {
        /// <summary>
        /// Shows the panel; previousPanel is the panel open before it, or null.
        /// </summary>
        void FadeIn(INavigator navigator, Transform previousPanel);

        void FadeOut();

        /// <summary>
        /// The panel is asked to open while it is already the open one.
        /// </summary>
        void FadeInSameView();
    }
}
