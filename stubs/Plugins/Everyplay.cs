// Plain stand-in, written for this project, for the Everyplay gameplay-recording SDK: not supported here, nothing
// is recorded or shared; calls are logged.
public static class Everyplay
{
    public static bool IsSupported()
    {
        return false;
    }

    public static bool IsRecordingSupported()
    {
        return false;
    }

    public static bool IsRecording()
    {
        return false;
    }

    public static void Show()
    {
        UnityEngine.Debug.Log("[Everyplay stand-in] Show");
    }

    public static void StartRecording()
    {
        UnityEngine.Debug.Log("[Everyplay stand-in] StartRecording");
    }

    public static void StopRecording()
    {
        UnityEngine.Debug.Log("[Everyplay stand-in] StopRecording");
    }

    public static void ShowSharingModal()
    {
        UnityEngine.Debug.Log("[Everyplay stand-in] ShowSharingModal");
    }

    public static void SetMetadata(string key, object value)
    {
    }
}
