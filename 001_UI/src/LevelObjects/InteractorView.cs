/*
 * Marks an interactor spawned on an item with its ids. On start it spawns its optional effect for
 * 3 s at its own position.
 */
using UnityEngine;
using MMO.Client.Unity;
using MMO.Common.NetData;

namespace LevelObjects
{
    public class InteractorView : MonoBehaviour
    {
        public int InteractorId { get; set; }
        public int InstanceId { get; set; }

        public Transform m_effect;

        void Start()
        {
            if (m_effect != null)
            {
                Factory.Instance.SpawnEffect(m_effect, transform.position, transform.rotation, 3);
            }
        }
    }
}
