using UnityEngine;

namespace UI.Navigation
{
    /// <summary>
    /// A panel shown over a deep panel background; a panel opened after it is raised to the top.
    /// </summary>
    public interface IDeepPanelMember
    {
        CanvasGroup DeepPanelBackground { get; }
    }
}
