/*
 * Idle state of an NPC state machine. On entry it resumes the NPC's AI movement. Then, no more
 * than once per UpdateTime, it scans a sphere of radius s_radiusView for a collider tagged Player
 * whose root is not the NPC itself. The first such collider switches the machine to Looking.
 */
using UnityEngine;

namespace Npc
{
    public class NpcIdle : NpcState
    {
        private float m_previousTime;

        public NpcIdle( NpcStateMachine stateMachine ) : base( stateMachine )
        {
        }

        public override void Enter()
        {
            m_previousTime = Time.time;
            Owner.ContinueMoveAi();
        }

        public override void Update()
        {
            // Does nothing while the owner reports the Attack state.
            if (Owner.CurrentState == NpcStates.Attack)
            {
                return;
            }

            if (Time.time - m_previousTime < m_stateMachine.UpdateTime)
            {
                return;
            }
            m_previousTime = Time.time;
            var position = Owner.transform.position;
            // s_ignoreLayer is passed as the layer mask, so only colliders on layers in that mask
            // are returned.
            var colliders = Physics.OverlapSphere( position, NpcStateMachine.s_radiusView, NpcStateMachine.s_ignoreLayer );

            foreach (Collider collider in colliders)
            {
                var parent = collider.gameObject.transform.root;
                if (parent == null)
                {
                    continue;
                }
                // Comparing the root object excludes the NPC's own Player-tagged colliders.
                if (collider.tag == "Player" &&
                    parent.gameObject != Owner.gameObject)
                {
                    m_stateMachine.ChangeState(NpcStates.Looking);
                    break;
                }
            }
        }
    }
}
