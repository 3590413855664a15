using Allevik;
using UnityEngine;

namespace EntryPoint
{
    /// <summary>
    /// The application's entry script in the first scene: kept across scenes, it services the lobby
    /// server's connection every frame.
    /// </summary>
    public class AppEntry : MonoBehaviour
    {
        private static AppEntry s_entry;

        void Awake()
        {
            SingletonUtils.SetupSingleton(ref s_entry, this);
        }

        void Update()
        {
            RcClient.Instance.OnUpdate();
        }

        public static void DestroyGameObject(GameObject gameObject, float delay = 0.0f)
        {
            Destroy(gameObject, delay);
        }
    }
}
