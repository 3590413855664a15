using System.Collections.Generic;
using UnityEngine;

namespace Utils
{
    public class ObjectsPool 
    {
        protected Transform m_parentForAll;
        protected Dictionary<string, ObjectInPool> m_arPrefabs;
        protected Dictionary<string, List<ObjectInPool>> m_arPool;

        protected int m_iObjectsUsed;
        public int ObjectsUsed { get { return m_iObjectsUsed; } }


        public ObjectsPool(Transform parentForAll)
        {
            m_parentForAll = parentForAll;
            m_arPrefabs = new Dictionary<string, ObjectInPool>();
            m_arPool = new Dictionary<string,List<ObjectInPool>>();
            m_iObjectsUsed = 0;
        }


        public ObjectInPool Instantiate(ObjectInPool prefab, Vector3 vPos, Quaternion qRol)
        {
            if (prefab == null) { Debug.LogError("Instantiate: prefab = null"); return null; }

            // Pools are keyed by prefab name, so two different prefabs with the same name share
            // one pool.
            if (!m_arPool.ContainsKey(prefab.name))
            {
                CreatePool(prefab);
            }

            List<ObjectInPool> pool = m_arPool[prefab.name];

            ObjectInPool elem = FindFree(pool);

            if (elem == null)
            {
                // IncreasePool returns the last of the new copies, which is free, so it can be
                // handed out directly.
                elem = IncreasePool(prefab, pool);
            }

            elem.transform.position = vPos;
            elem.transform.rotation = qRol;
            // Position and rotation are set before Used turns true, so the object is activated
            // already in place.
            elem.Used = true;

            return elem;
        }

        public ObjectInPool Instantiate(ObjectInPool prefab, Transform where)
        {
            // where must not be null; it is read without a check.
            return Instantiate(prefab, where.position, where.rotation);   
        }

        public ObjectInPool Instantiate(string strPrefabName, Transform where)
        {
            ObjectInPool prefab = FindPrefab(strPrefabName);
            if (prefab == null)
            {

                Debug.LogError("Cant find prefab:" + strPrefabName );
                return null;
            }

            return Instantiate(prefab, where);
        }

        public ObjectInPool Instantiate(string strPrefabName, Vector3 vPos, Quaternion qRol)
        {
            ObjectInPool prefab = FindPrefab(strPrefabName);
            if (prefab == null)
            {

                Debug.LogError("Cant find prefab:" + strPrefabName);
                return null;
            }

            return Instantiate(prefab, vPos, qRol);
        }

        internal void OnNotUsed(ObjectInPool obj)
        {
            // Paired with OnUsed through the Used setter, so the count stays the number of objects
            // currently handed out.
            m_iObjectsUsed--;
        }

        internal void OnUsed(ObjectInPool obj)
        {
            m_iObjectsUsed++;
        }


        private void CreatePool(ObjectInPool prefab)
        {
            List<ObjectInPool> pool = new List<ObjectInPool>();
            IncreasePool(prefab, pool);

            m_arPool.Add(prefab.name, pool);
        }

        ObjectInPool IncreasePool(ObjectInPool prefab, List<ObjectInPool> pool)
        {
            ObjectInPool newElem = null;

            // Adds the current size plus two, so a pool grows 2, 6, 14, 30 as it runs out, roughly
            // doubling each time.
            int iCount = pool.Count + 2;

            for (int i = 0; i < iCount; i++)
            {
                newElem = (ObjectInPool)GameObject.Instantiate(prefab);
                newElem.Pool = new WPtr<ObjectsPool>(this);
                newElem.transform.parent = m_parentForAll;
                // New copies start unused; the flag is already false, so the setter changes
                // nothing and the count is not touched.
                newElem.Used = false;
                // Deactivated directly, because the setter above makes no change and does not
                // deactivate.
                newElem.gameObject.SetActive(false);
                pool.Add(newElem);
            }

            return newElem;
        }

        private ObjectInPool FindFree(List<ObjectInPool> pool)
        {
            foreach (ObjectInPool elem in pool)
            {
                if (!elem.Used)
                {
                    return elem;
                }
            }
            return null;
        }

        private ObjectInPool FindPrefab(string strPrefabName)
        {
            if (m_arPrefabs.ContainsKey(strPrefabName))
            {
                return m_arPrefabs[strPrefabName];
            }

            // The loaded prefab is cached by name, so later requests for it skip Resources.Load;
            // failed loads are not cached and are tried again.
            ObjectInPool elem = (ObjectInPool)Resources.Load(strPrefabName, typeof(ObjectInPool));
            if (elem == null)
            {
                Debug.Log("Cant find prefab '" + strPrefabName + "'");
                return null;
            }
            
            m_arPrefabs.Add(strPrefabName, elem);
            return elem;
        }

        
    }


}
