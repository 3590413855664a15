// The engine's part for scene "MainHangar": its root scripts as the code finds them, and the hangar
// dialogs that the Start scene's UIManager holds.
using Core;
using UI;
using UnityEngine;

public static class MainHangar
{
    /// <summary>
    /// UIManager's hangar dialogs: the lack-of-currency dialog and the upgrade notice.
    /// </summary>
    public static void PlaceDialogs(UIManager ui)
    {
    }

    public static void Place()
    {
    }
}
