/*
 * Attack state of an NPC state machine, throttled to one step per UpdateTime. The first step turns
 * the NPC toward the target. Later steps fire along a raycast-checked line, and Idle is requested
 * when firing is not possible. After ten aiming steps the Attack state is requested again. Leaving
 * the state clears the machine's target.
 */
using MMO.Client.Unity.Items;
using UnityEngine;

namespace Npc
{
    public class NpcAttack : NpcState
    {
        private float m_previousTime;
        private byte m_state;
        /// <summary>
        /// Besides naming the first phase, the value 2 is reused as a multiplier for the extra
        /// delay after turning.
        /// </summary>
        private const byte LOOK_AT_TARGET = 2;
        private const byte ATTACK_TARGET = 3;

        private int m_trying;
        private int m_keepingAim;

        /// <summary>
        /// m_trying counts shots fired along doubtful lines, and m_keepingAim counts attack steps;
        /// both limits are 10.
        /// </summary>
        private int m_maxTrying = 10;
        private int m_maxKeepingAim = 10;

        public NpcAttack( NpcStateMachine stateMachine ) : base( stateMachine )
        {
        }
        
        /// <summary>
        /// Restarts at the look phase and resets both counters, so each entry gets fresh limits.
        /// </summary>
        public override void Enter()
        {
            m_previousTime = Time.time;
            m_state = LOOK_AT_TARGET;

            m_trying = 0;
            m_keepingAim = 0;
        }

        public override void Update()
        {
            if (Time.time - m_previousTime < m_stateMachine.UpdateTime)
            {
                return;
            }
            m_previousTime = Time.time;

            switch (m_state)
            {
                case LOOK_AT_TARGET:
                    if (m_stateMachine.m_target == null)
                    {
                        m_stateMachine.ChangeState(NpcStates.Idle);
                        return;
                    }
                    Owner.Item.RequestLookToPoint(m_stateMachine.m_target.transform.position);
                    m_state = ATTACK_TARGET;
                    // Pushes the next step further out to give the turn time, e.g. with UpdateTime
                    // 0.5 the next step runs 1.5 seconds later instead of 0.5.
                    m_previousTime += LOOK_AT_TARGET * m_stateMachine.UpdateTime;
                    break;
                case ATTACK_TARGET:
                    // A Base target does not stop the NPC's AI movement while it attacks.
                    if (m_stateMachine.m_targetType != TargetType.Base)
                    {
                        Owner.StopMoveAi();
                    }
                    // There is no return after requesting Idle, so the aim counter is still
                    // checked and advanced on this step.
                    if (CanAttack() == false)
                    {
                        m_stateMachine.ChangeState(NpcStates.Idle);
                    }
                    // After ten steps the Attack state is requested again.
                    if (m_keepingAim >= m_maxKeepingAim)
                    {
                        m_stateMachine.ChangeState(NpcStates.Attack);
                        return;
                    }
                    m_keepingAim++;
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Fires when allowed and returns whether it did. With no hit within s_radiusView, it fires
        /// until m_trying reaches 10. A Base target is always fired at without using up tries.
        /// Otherwise it fires unless the hit object is not the target and the tries are used up, so
        /// a clear line to the target keeps firing past 10.
        /// </summary>
        private bool CanAttack()
        {
            if (m_stateMachine.m_target == null)
            {
                return false;
            }

            var direction = (m_stateMachine.m_target.transform.position - Owner.transform.position);
            // The vertical part of the direction is taken from m_target.position rather than the
            // transform's position.
            direction.y = m_stateMachine.m_target.position.y - Owner.transform.position.y;
            direction = direction.normalized;
            var ray = new Ray( Owner.transform.position, direction );
            RaycastHit hit;
            var isHit = Physics.Raycast( ray, out hit, NpcStateMachine.s_radiusView, NpcStateMachine.s_ignoreLayer );
            if (isHit == false)
            {
                if (m_trying < m_maxTrying)
                {
                    Attack(direction);
                    m_trying++;
                    return true;
                }
                return false;
            }

            if ( m_stateMachine.m_targetType == TargetType.Base )
            {
                Attack(direction);
                return true;
            }
            if (m_stateMachine.m_target.gameObject != hit.collider.gameObject && m_trying >= m_maxTrying)
            {
                return false;
            }

            Attack(direction);
            m_trying++;
            return true;
        }

        /// <summary>
        /// Fires from the tank view's bullet spawn point; Owner.Item is cast to ForeignItem, so it
        /// must be one.
        /// </summary>
        private void Attack( Vector3 direction )
        {
            var item = (ForeignItem) Owner.Item;
            item.TryAttack(Owner.TankView.m_bulletSpawn.position, direction);
        }

        public override void Exit()
        {
            m_stateMachine.m_target = null;
        }
	
    }
}
