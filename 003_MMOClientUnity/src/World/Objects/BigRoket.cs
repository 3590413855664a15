/*
 * Rocket that, once enabled, flies from where it started to its target over ten seconds. On
 * disabling it spawns an explosion that is destroyed after ten seconds, hides itself and returns
 * to the start for the next launch.
 */
using UnityEngine;
using MMO.Common;
using MMO.Common.World.SceneObjectTypes;

namespace MMO.Client.Unity.World.Objects
{
    public class BigRoket : SceneObjectWrapper
    {
        [SynchProperty(ItemFields.ObjectId)]
        public SceneObjectWrapper targetObject;

        private Vector3 m_vStartPosition;
        private float m_fLaunchTime;

        public Transform explosionEffect;
 
        public override void OnStart()
        {
            m_vStartPosition = transform.position;
        }

        public void Update()
        {
            float fT = (Time.time - m_fLaunchTime) / 10;

            // At fT 0 the rocket sits at the start, at 0.5 its height is 2.25 times the start
            // height, and at 1 it reaches the target's x and z at start height; a start height of
            // 0 gives no arc.
            Vector3 to = new Vector3(targetObject.transform.position.x, m_vStartPosition.y + m_vStartPosition.y * (1.0f - fT) * 5f, targetObject.transform.position.z);
            transform.position = Vector3.Lerp(m_vStartPosition, to, fT);
        }

        protected override void OnEnabledChanged()
        {
            if (!Enabled)
            {
                Transform effectInstance = Instantiate(explosionEffect, transform.position, Quaternion.identity);
                Destroy(effectInstance.gameObject, 10.0f);

                gameObject.SetActive(false);
                transform.position = m_vStartPosition;
            }
            else
            {
                gameObject.SetActive(true);
                m_fLaunchTime = Time.time;
            }
        }
    }
}
