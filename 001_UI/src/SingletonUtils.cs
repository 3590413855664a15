using UnityEngine;

public static class SingletonUtils
{
    /// <summary>
    /// Makes this the one instance, kept across scenes; a later copy destroys itself.
    /// </summary>
    public static void SetupSingleton<T>(ref T instance, T self) where T : MonoBehaviour
    {
        if (instance != null && instance != self)
        {
            Object.Destroy(self.gameObject);
            return;
        }
        instance = self;
        Object.DontDestroyOnLoad(self.gameObject);
    }
}
