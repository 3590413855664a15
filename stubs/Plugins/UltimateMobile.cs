// Plain stand-in, written for this project, for the "Ultimate Mobile" plugin classes the game calls (UM_AdManager,
// UM_GameServiceManager with SA_Singleton, UM_ConnectionState). No ads are shown and sign-in is not rebuilt: the
// game service stays disconnected. Calls are logged.

public abstract class SA_Singleton<T> where T : class, new()
{
    static T s_instance;

    public static T Instance
    {
        get { return s_instance ?? (s_instance = new T()); }
    }
}

public enum UM_ConnectionState
{
    DISCONNECTED,
    CONNECTED
}

public class UM_PlayerTemplate
{
    public string PlayerId { get; private set; }
}

public class UM_GameServiceManager : SA_Singleton<UM_GameServiceManager>
{
    // Spelled as the game spells it.
    public UM_ConnectionState ConnectionSate
    {
        get { return UM_ConnectionState.DISCONNECTED; }
    }

    public bool IsConnected
    {
        get { return false; }
    }

    /// <summary>The signed-in player: none.</summary>
    public UM_PlayerTemplate Player
    {
        get { return null; }
    }

    public void Connect()
    {
        UnityEngine.Debug.Log("[UM stand-in] game service sign-in is not available");
    }

    public void ShowAchievementsUI()
    {
        UnityEngine.Debug.Log("[UM stand-in] achievements UI (not shown)");
    }

    public void UnlockAchievement(string id)
    {
        UnityEngine.Debug.Log("[UM stand-in] achievement " + id + " (not sent)");
    }
}

public static class UM_AdManager
{
    public static void Init()
    {
        UnityEngine.Debug.Log("[UM stand-in] ads: init");
    }

    public static void LoadInterstitialAd()
    {
        UnityEngine.Debug.Log("[UM stand-in] ads: load interstitial (nothing loaded)");
    }

    public static void ShowInterstitialAd()
    {
        UnityEngine.Debug.Log("[UM stand-in] ads: show interstitial (nothing shown)");
    }
}
