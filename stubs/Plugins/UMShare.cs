// Plain stand-in, written for this project, for the sharing part of the "Ultimate Mobile" plugin (UM_ShareUtility):
// nothing is shared; the call is logged.
public static class UM_ShareUtility
{
    public static void ShareMedia(string caption, string message, UnityEngine.Texture2D texture)
    {
        UnityEngine.Debug.Log("[UM stand-in] share \"" + caption + "\" \"" + message + "\" (not shared)");
    }
}
