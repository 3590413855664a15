/*
 * Pool of reusable ObjectInPool instances keyed by prefab name, all parented under one transform.
 * Instantiate reuses a free instance of the prefab, or creates another when none is free, then
 * positions it and marks it used. The instances report usage changes back through OnUsed and
 * OnNotUsed, which keep one counter shared by all prefabs. Prefabs named by string are loaded from
 * Resources and cached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object=UnityEngine.Object;

namespace Utils
{
	public class ObjectsPool
	{
		public int ObjectsUsed{get{return m_iObjectsUsed;}}

		public Dictionary<string,List<ObjectInPool>> Pool{get{return m_arPool;}}
		public ObjectsPool(Transform parentForAll,bool worldPositionStays=true,int maxPoolSize=0)
		{
			m_parentForAll=parentForAll;
			m_worldPositionStays=worldPositionStays;
			m_iMaxPoolSize=maxPoolSize;
			
			m_arPrefabs=new Dictionary<string, ObjectInPool>();
			m_arPool=new Dictionary<string, List<ObjectInPool>>();
			m_iObjectsUsed=0;
		}
		
		public void Cleanup()
		{
			if(m_arPool!=null)
			{
				foreach(var kvp in m_arPool)
					foreach(var pooled in kvp.Value)
					{
						if(pooled!=null && pooled.gameObject!=null)
							Object.Destroy(pooled.gameObject);
					}
				m_arPool.Clear();
			}
			// After Cleanup the dictionaries are null, so the pool cannot be used again.
			m_arPool=null;
			m_arPrefabs=null;
		}
	
		public ObjectInPool Instantiate(ObjectInPool prefab,Vector3 vPos,Quaternion qRol)
		{
            if (prefab == null)
            {
                Debug.LogError("Instantiate: prefab = null");
                return null;
            }
			
			// Pools are keyed by the prefab object's name, so different prefabs with the same name
			// share one list.
			if(!m_arPool.ContainsKey(prefab.name))
			{
				CreatePool(prefab);
			}

			var pool=m_arPool[prefab.name];
			
			var searchResult=FindFree(pool);//ищем свободный
			if(searchResult==null)//если нет свободных то увеличиваем размер пула. и берем последний добавленный элемент
				searchResult=IncreasePool(prefab,pool);
			
			// Position and rotation are set before Used so that OnAwakeFromPool and onAwake
			// already see the new placement.
			searchResult.transform.position=vPos;
			searchResult.transform.rotation=qRol;
			searchResult.Used=true;
			return searchResult;
		}
		public ObjectInPool Instantiate(ObjectInPool prefab,Transform where)
		{
			return Instantiate(prefab,where.position,where.rotation);
		}

		public ObjectInPool Instantiate(string strPrefabName,Transform where)
		{
			var prefab=FindPrefab(strPrefabName);
			// A name that cannot be resolved yields null after logging.
			if(!prefab)
			{
                Debug.LogError("Cant find prefab:"+strPrefabName);
                return null;
			}
			return Instantiate(prefab,where);
		}
		
		public ObjectInPool Instantiate(string strPrefabName,Vector3 vPos,Quaternion qRol)
		{
			var prefab=FindPrefab(strPrefabName);
			if(!prefab)
			{
                Debug.LogError("Cant find prefab:"+strPrefabName);
                return null;
			}
			return Instantiate(prefab,vPos,qRol);
		}
		
		internal void OnNotUsed(ObjectInPool obj)
		{
			--m_iObjectsUsed;
		}
		internal void OnUsed(ObjectInPool obj)
		{
			++m_iObjectsUsed;
		}
		
		void CreatePool(ObjectInPool prefab)
		{
			var pool=new List<ObjectInPool>();
			// A new pool starts with one inactive instance.
			IncreasePool(prefab,pool);
			m_arPool.Add(prefab.name,pool);
		}
		
		ObjectInPool IncreasePool(ObjectInPool prefab,List<ObjectInPool> pool)
		{
			var newObject=Object.Instantiate(prefab);
			// The instance holds only a weak reference back to this pool.
			newObject.Pool=new WPtr<ObjectsPool>(this);
			newObject.transform.SetParent(m_parentForAll,m_worldPositionStays);

			// On a fresh instance m_bUsed starts false, so this assignment changes nothing and
			// does not decrement the usage counter.
			newObject.Used=false;
			newObject.gameObject.SetActive(false);

			pool.Add(newObject);
			
			return newObject;
		}
		
		ObjectInPool FindFree(List<ObjectInPool> pool)
		{
			// The usage counter covers every prefab. With a limit of 3 and three instances of
			// other prefabs in use, requesting this prefab recycles its own first instance.
			if(m_iMaxPoolSize>0)
			{
				// At (or, after taking an unused first instance, past) the limit, the first instance
				// of this prefab's list is released and handed back for reuse.
				if(m_iObjectsUsed>=m_iMaxPoolSize)
				{
					pool[0].Used=false;
					return pool[0];
					
				}
			}
			ObjectInPool ret=null;
			foreach(var view in pool)
			{
				if(!view.Used)
				{
					ret=view;
					break;
				}
			}
			return ret;
		}
		
		ObjectInPool FindPrefab(string strPrefabName)
		{
			if(m_arPrefabs.ContainsKey(strPrefabName))
				return m_arPrefabs[strPrefabName];
			
			// Failed loads are not cached, so each later request for that name tries
			// Resources.Load again.
			var prefab=Resources.Load<ObjectInPool>(strPrefabName);
			if(prefab==null)
			{
				Debug.Log(string.Format("Cant find prefab '{0}'",strPrefabName));
				return null;
			}
			
			m_arPrefabs.Add(strPrefabName,prefab);
			return prefab;
		}
		
		protected Transform m_parentForAll;
		protected bool m_worldPositionStays;
		
		protected Dictionary<string,ObjectInPool> m_arPrefabs;
		protected Dictionary<string,List<ObjectInPool>> m_arPool;
		protected int	m_iObjectsUsed;
		protected int	m_iMaxPoolSize;
	}
}
