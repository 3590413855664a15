/*
 * Destructible scene object with synchronised hit points, team, death flag and bounds. Hit-point
 * updates from the server drive damage feedback chosen by the damage mode. The death event
 * disables the object and plays a destroy effect, and disabling can leave a static replacement in
 * its place. Effects are skipped while InReplication is set, which the scene does for updates in
 * its first five seconds.
 */
using MMO.Common;
using MMO.Common.World.SceneObjectTypes;
using System.Collections.Generic;
using UnityEngine;

namespace MMO.Client.Unity.World.Objects
{
    public class Destroyable : SceneObjectWrapper
    {
        [SynchProperty(ItemFields.Hp)]
        public int hp;
        [SynchProperty(ItemFields.HpMax)]
        public int hpMax;
        [SynchProperty(ItemFields.Team)]
        public int teamId;
        [SynchProperty(ItemFields.IsDead)]
        public bool isDead;
        [SynchProperty(ItemFields.Bound)]
        public MMO.Common.Mathv.Vec3 bound;

        public EDamageAnimMode m_eDamageAnimMode;

        public Transform m_damageEffect;
        public Transform m_destroyEffect;

        public Transform[] m_hpFrames;

        // for terrain (replace to instance)
        public Transform m_replaceObject;
        private Transform m_replaceObjInstance;
        
        public override void HandleEvent(int iEventId, Dictionary<byte, object> param)
        {
            // Event 0 is death; event 1 and any other id do nothing.
            if (iEventId == 0)
            {
                OnDeath();
            }
            if (iEventId == 1)
            {
            }
        }

        protected override void OnPropertyChanged(byte itemField)
        {
            // Without a damage effect no hit-point feedback runs at all, neither sinking nor
            // frames.
            if (m_damageEffect != null)
            {
                if (itemField == (byte)ItemFields.Hp)
                {
                    // Sinks 1.3 units on every hit-point update, whichever way the value moved.
                    if (m_eDamageAnimMode == EDamageAnimMode.UNDERGROUND)
                        transform.position = transform.position - new Vector3(0.0f, 1.3f, 0.0f);
                    if (m_eDamageAnimMode == EDamageAnimMode.FRAMES)
                    {
                        // Hit points index the frames: with 3 frames and hp 2 only frame 2 stays
                        // active, while hp 3 or below 0 leaves the frames unchanged.
                        if (m_hpFrames.Length > hp && hp >= 0)
                        {
                            foreach (Transform tr in m_hpFrames)
                                if (tr != null)
                                    tr.gameObject.SetActive(false);

                            if (m_hpFrames[hp] != null)
                                m_hpFrames[hp].gameObject.SetActive(true);
                        }
                    }

					if (!InReplication)  // workaround for Destroyable and Durability replication mix
					{
						NetGame.Instance.PoolObjectsFactory.SpawnEffect(m_damageEffect, transform.position, transform.rotation, 4);
                    }
                }
            }
        }

        protected override void OnEnabledChanged()
        {
            // Any previous replacement is removed on every change, so re-enabling drops it and
            // disabling creates a fresh one at the current pose.
            if (m_replaceObjInstance != null)
                Destroy(m_replaceObjInstance.gameObject);

            if (!Enabled)
            {
                if (m_replaceObject != null)
                {
                    m_replaceObjInstance = Instantiate(m_replaceObject, transform.position, transform.rotation);
                    m_replaceObjInstance.gameObject.isStatic = true;
                }
            }
        }

        private void OnDeath()
        {
            // Goes through the Enabled setter, so OnEnabledChanged runs only if the object was
            // still active; the destroy effect spawns either way.
            Enabled = false;
			if (!InReplication) // workaround for Destroyable and Durability replication mix
			{
                if (m_destroyEffect != null)
                {
                    NetGame.Instance.PoolObjectsFactory.SpawnEffect(m_destroyEffect, transform.position, transform.rotation, 4);
                }
            }
        }
    }
}
