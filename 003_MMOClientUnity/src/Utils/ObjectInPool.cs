/*
 * Component on each pooled instance that tracks whether the instance is in use and, on each
 * change, toggles its GameObject and its pool's usage counter. It can release itself after a delay
 * or a lifetime, and can follow a target transform.
 */
using System;
using UnityEngine;
using Object=UnityEngine.Object;

namespace Utils
{
	public class ObjectInPool : MonoBehaviour
	{
		public Action<bool> onAwake;
		
		
		public float m_fAvtoDeleteTime=0.0f;
		
		public bool Used
		{
			get{return m_bUsed;}
			set
			{
				var prevVal=m_bUsed;
				m_bUsed=value;
				// Side effects run only on a real change, so assigning the same value twice never
				// moves the pool counter twice.
				if(prevVal!=m_bUsed)
				{
					if(m_bUsed)
					{
						m_fCreationTime=Time.time;
						gameObject.SetActive(true);
						m_parentPool.Obj.OnUsed(this);
						OnAwakeFromPool();
					}
					else
					{
						// Clears the follow target so a hidden object stops tracking its old
						// parent, and drops a delayed release so it cannot hit a later use.
						m_transformParent=null;
						CancelInvoke("SetNotUseDelayImpl");
						gameObject.SetActive(false);
						m_parentPool.Obj.OnNotUsed(this);
					}
				}
			}
		}
		public WPtr<ObjectsPool> Pool
		{
			get{return m_parentPool;}
			set{m_parentPool=value;}
		}
		
		public void SetTransformParent(Transform parent,bool bPosOnly=false)
		{
			m_transformParent=parent;
			m_bParentPosOnly=bPosOnly;
		}
		
		protected virtual void OnAwakeFromPool()
		{
			// Each new use also follows rotation unless SetTransformParent is later called with
			// bPosOnly true; the field's initial true lasts only until the first use.
			m_bParentPosOnly=false;
			m_transformParent=null;
			if(onAwake!=null) onAwake(true);
		}
		
		
		/// <summary>
		/// выставляет флаг "не используется"
		/// </summary>
		public void SetNoUse(float fTimeDelay=0.0f)
		{
			// Delays of 0.01 seconds or less release at once; longer delays go through Invoke.
			if(fTimeDelay>0.01f)
				Invoke("SetNotUseDelayImpl",fTimeDelay);
			else
			{
				Used=false;
				m_transformParent=null;
				if(onAwake!=null) onAwake(false);
			}
		}
		
		void SetNotUseDelayImpl()
		{
			SetNoUse(0.0f);
		}
		
#region PROTECTED FIELDS
		
		protected bool	m_bUsed;
		protected bool m_bParentPosOnly=true;
		protected Transform m_transformParent;
		protected WPtr<ObjectsPool> m_parentPool;
		protected float m_fCreationTime=0.0f;
		
#endregion
		
		void LateUpdate()
		{
			// Lifetime counts from the latest switch to used: with a lifetime of 2 and use
			// starting at time 10, the first LateUpdate after 12 releases the instance.
			if(m_fAvtoDeleteTime>0.0f && (Time.time-m_fCreationTime)>m_fAvtoDeleteTime)
			{
				SetNoUse(0);
			}
			
			if(m_transformParent!=null)
			{
				transform.position=m_transformParent.position;
				if(!m_bParentPosOnly)
					transform.rotation=m_transformParent.rotation;
			}
			OnLateUpdate();
		}
		
		protected virtual void OnLateUpdate()
		{
			
		}
		
		void OnDestroy()
		{
		}
	}
}
