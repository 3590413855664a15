using UnityEngine;

namespace Utils
{
	public class ObjectInPool : MonoBehaviour 
    {
        /// <summary>
        /// Seconds after being handed out before the object returns itself; zero or less turns this
        /// off.
        /// </summary>
        public float m_fAvtoDeleteTime;

        protected bool m_bUsed;
        protected Transform m_transformParent;
        protected WPtr<ObjectsPool> m_parentPool;
        protected float m_fCreationTime;
        protected bool m_bParentPosOnly = true;

        // Свойства
        public bool Used { 
            // Only a real change of state acts, so setting the same value twice neither toggles
            // the object nor shifts the pool's used count.
            get { return m_bUsed; }
            set
            {
                bool bWasUsed = m_bUsed;
                m_bUsed = value;
                if (bWasUsed != m_bUsed)
                {
                    if (m_bUsed)
                    {
                        // Restarts the auto-return timer each time the object is handed out.
                        m_fCreationTime = Time.time;
                        gameObject.SetActive(true);
                        m_parentPool.Obj.OnUsed(this);
                        // Runs after activation and the count update, so an override sees an
                        // active object and clears any follow target left from before.
                        OnAwakeFromPool();
                    }
                    else
                    {
                        // Stops following before going inactive, so a returned object keeps no
                        // reference to its old target.
                        m_transformParent = null;
                        gameObject.SetActive(false);
                        m_parentPool.Obj.OnNotUsed(this);
                    }
                }
            }
        }
        public WPtr<ObjectsPool> Pool
        {
            get { return m_parentPool; }
            set { m_parentPool = value; }
        }

        public void SetTransformParent(Transform obj, bool bPosOnly = false)
        {
            m_transformParent = obj;
           
            m_bParentPosOnly = bPosOnly;
        }

        protected virtual void OnAwakeFromPool()
        {
            // Following is reset on every hand-out; call SetTransformParent after Instantiate, not
            // before.
            m_bParentPosOnly = false;
            m_transformParent = null;
        }

        private void LateUpdate()
        {
            if (m_fAvtoDeleteTime > 0)
            {
                if (Time.time - m_fCreationTime > m_fAvtoDeleteTime)
                {
                    SetNoUse();
                }
            }

            // Following runs after the auto-return check, so an object returned this frame stops
            // following at once.
            if (m_transformParent != null)
            {
                transform.position = m_transformParent.position;
                if (!m_bParentPosOnly)
                {
                    transform.rotation = m_transformParent.rotation ;
                }
            }
            OnLateUpdate();
        }

        public void SetNoUse()
        {
            Used = false;
            m_transformParent = null;
        }

        protected virtual void OnLateUpdate()
        {
        }

        private void OnDestroy()
        {
            if (Pool.IsAlive)
            {
            }
        }
	}
}
