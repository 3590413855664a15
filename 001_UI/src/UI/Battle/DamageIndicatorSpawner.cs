/*
 * Shows each damage value on a DamageIndicatorView taken from an ObjectsPool under m_container.
 * Awake must run before ShowDamage, because it builds the pool and caches the prefab's
 * ObjectInPool component.
 */
using UnityEngine;
using Utils;

namespace UI.Battle
{
    public class DamageIndicatorSpawner : MonoBehaviour
    {
        public Transform m_container;
        public DamageIndicatorView m_indicatorPrefab;
        private ObjectsPool m_pool;
        private ObjectInPool m_indicatorPoolableObject;

        void Awake()
        {
            m_pool = new ObjectsPool(m_container, false, 5);
            m_indicatorPoolableObject = m_indicatorPrefab.GetComponent<ObjectInPool>();
        }

        public void ShowDamage(int damage)
        {
            var indicator = m_pool.Instantiate(m_indicatorPoolableObject, m_container).gameObject.GetComponent<DamageIndicatorView>();

            indicator.ShowDamage(damage);
        }
    }
}
