/*
 * Runs the NPC's looking state as a two-step scan, throttled to the machine's UpdateTime. The
 * first step gathers enemy players and bases within s_radiusView with an overlap sphere. The
 * second step picks one of them, writes it into the machine's m_target and m_targetType, and
 * switches to Attack. A single candidate is taken without a sight check; with several, horizontal
 * raycasts pick a visible player, and a base is used only when no player is visible. Enter and
 * Exit both reset the step, so each entry starts with a fresh scan.
 */
using System.Collections.Generic;
using LevelObjects;
using Npc;
using UnityEngine;

namespace Npc
{
    /// <summary>
    /// Scanning state for an NPC: first gathers enemy colliders in view, then on a later tick picks
    /// one as the target and switches the machine to Attack.
    /// </summary>
    public class NpcLooking : NpcState
    {
        /// <summary>
        /// The two values that m_state takes.
        /// </summary>
        private const byte LOOKING_FOR_AIMS   = 0;
        private const byte LOOKING_FOR_TARGET = 1;
        /// <summary>
        /// Time of the last processed tick; Enter sets it to now, so the first scan waits a full
        /// UpdateTime.
        /// </summary>
        private float m_previousTime;
        private int m_team;
        private byte m_state;
        /// <summary>
        /// Filled by the first step and read by the second; it keeps the result of the most recent
        /// scan.
        /// </summary>
        private List<Collider> m_aims;

        public NpcLooking(NpcStateMachine stateMachine)
            : base(stateMachine) { }

        public override void Enter()
        {
            m_team = Owner.Item.Team;
            m_previousTime = Time.time;
            m_state = LOOKING_FOR_AIMS;
        }

        public override void Update()
        {
            // Does nothing while the owner reports the Attack state.
            if (Owner.CurrentState == NpcStates.Attack)
                return;

            // Throttle: with UpdateTime 0.5, a tick 0.3 s after the last pass returns here, and
            // the first tick at 0.5 s or later runs.
            if (Time.time - m_previousTime < m_stateMachine.UpdateTime)
                return;
            m_previousTime = Time.time;

            switch (m_state)
            {
                case LOOKING_FOR_AIMS:
                    Vector3 pos = Owner.transform.position;
                    // s_ignoreLayer excludes the "Ignore Raycast" layer from the overlap.
                    Collider[] colliders = Physics.OverlapSphere(pos, NpcStateMachine.s_radiusView, NpcStateMachine.s_ignoreLayer);
                    m_aims = FindAims(colliders);
                    if (m_aims.Count > 0)
                    {
                        m_state = LOOKING_FOR_TARGET;
                    }
                    else
                    {
                        // No enemy in range: hands control to Idle rather than retrying here.
                        m_stateMachine.ChangeState(NpcStates.Idle);
                    }
                    break;
                case LOOKING_FOR_TARGET:
                    // A lone candidate gets no line-of-sight check; if its type cannot be
                    // resolved, the step stays and retries the same list on the next tick.
                    if (m_aims.Count == 1)
                    {
                        TargetType type;
                        if (m_stateMachine.TryToGetAimType(m_aims[0], out type))
                        {
                            m_stateMachine.m_target = m_aims[0].transform;
                            m_stateMachine.m_targetType = type;
                            m_stateMachine.ChangeState(NpcStates.Attack);
                        }
                        break;
                    }
                    else
                    {
                        // On failure the next tick rescans from the first step.
                        bool bSuccess = LookingForNearestEnemy();
                        if (!bSuccess)
                        {
                            m_state = LOOKING_FOR_AIMS;
                        }
                    }
                    break;
            }
        }
        public override void Exit()
        {
            m_state = LOOKING_FOR_AIMS;
        }

        private List<Collider> FindAims(Collider[] colliders)
        {
            List<Collider> aims = new List<Collider>();

            foreach (Collider col in colliders)
            {
                // A Player component on the collider marks the local player; otherwise the
                // ForeignPlayer on the root is used, and the owner itself is skipped so an NPC
                // never targets itself.
                if (col.tag == "Player")
                {
                    MMO.Client.Unity.Item item = null;
                    Player player = col.gameObject.GetComponent<Player>();
                    if (player == null)
                    {
                        ForeignPlayer fp = col.transform.root.gameObject.GetComponent<ForeignPlayer>();
                        if (fp.gameObject != Owner.gameObject)
                        {
                            item = fp.Item;
                        }
                    }
                    else
                    {
                        item = player.Item;
                    }
                    // Only items from another team are kept; a null item, as for the owner, is
                    // dropped.
                    if (item!=null && item.Team != m_team)
                    {
                        aims.Add(col);
                    }
                }
                if (col.tag == "Base")
                {
                    // For bases the Destroyable is looked up on the collider's parent.
                    MMO.Client.Unity.World.Objects.Destroyable destroyAble = col.transform.parent.GetComponent<MMO.Client.Unity.World.Objects.Destroyable>();
                    if (destroyAble != null)
                    {
                        if (destroyAble.teamId != m_team)
                        {
                            aims.Add(col);
                        }
                    }
                }
            }
            return aims;
        }

        /// <summary>
        /// Returns true only when a target was set and the machine moved to Attack; false asks the
        /// caller to rescan.
        /// </summary>
        private bool LookingForNearestEnemy()
        {
            // find the nearest enemy...
            int nearestAimIdx = -1;
            Collider baseAim = null;
            bool bfindBase = false;

            // Walks the aims in list order and stops at the first player whose ray hits that
            // player directly. Bases never pass the hit test, which requires the "Player" tag, so
            // only the last base in the list is remembered as a fallback.
            for (int i = 0; i < m_aims.Count; i++)
            {
                Collider col = m_aims[i];
                if (col == null)
                    continue;

                // The ray starts at the owner's x and z but at the target's height, and the
                // direction is flattened, so the sight check is horizontal at the target's level.
                Vector3 offset = new Vector3(Owner.transform.position.x, col.transform.position.y, Owner.transform.position.z);
                Vector3 direction = col.transform.position - Owner.transform.position;
                direction.y = 0;

                if (col.tag == "Base")
                {
                    baseAim = col;
                    bfindBase = true;
                }

                Ray ray = new Ray(offset, direction.normalized);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit, NpcStateMachine.s_radiusView, NpcStateMachine.s_ignoreLayer))
                {
                    if (hit.collider.tag == "Player" && col.gameObject == hit.collider.gameObject)
                    {
                        nearestAimIdx = i;
                        break;
                    }
                }
            }
            // With no visible player, the last base found becomes the target; without one the
            // method returns false.
            if (nearestAimIdx < 0)
            {
                if (bfindBase)
                {

                    m_stateMachine.m_target = baseAim.transform;
                    m_stateMachine.m_targetType = TargetType.Base;
                    m_stateMachine.ChangeState(NpcStates.Attack);
                    return true;
                }
                return false;
            }
            // When the first visible player is the last entry there is nothing left to compare, so
            // it is taken directly.
            if (nearestAimIdx == m_aims.Count - 1)
            {
                TargetType type;
                if (m_stateMachine.TryToGetAimType(m_aims[nearestAimIdx], out type))
                {
                    m_stateMachine.m_target = m_aims[nearestAimIdx].transform;
                    m_stateMachine.m_targetType = type;
                    m_stateMachine.ChangeState(NpcStates.Attack);
                    return true;
                }
                return false;
            }
            var nearestAim = m_aims[nearestAimIdx];

            var nearestSqrDistance = (nearestAim.transform.position - Owner.transform.position).sqrMagnitude;

            // Only aims after the first visible one are checked; as above, an aim counts only when its
            // ray hits that same player collider.
            for (int i = nearestAimIdx + 1; i < m_aims.Count; i++)
            {
                Collider col = m_aims[i];
                if (col == null)
                    continue;
                Vector3 offset = new Vector3(Owner.transform.position.x, col.transform.position.y, Owner.transform.position.z);
                Vector3 direction = col.transform.position - Owner.transform.position;
                direction.y = 0;
                float sqrDistance = direction.sqrMagnitude;

                Ray ray = new Ray(offset, direction.normalized);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit, NpcStateMachine.s_radiusView, NpcStateMachine.s_ignoreLayer))
                {
                    if (hit.collider.tag == "Player" && col.gameObject == hit.collider.gameObject)
                    {
                        if (sqrDistance < nearestSqrDistance)
                        {
                            nearestAim = hit.collider;
                            nearestSqrDistance = sqrDistance;
                        }
                    }
                }
            }
            TargetType nearestAimType;
            // If the chosen collider cannot be classified, false makes the caller rescan.
            if (m_stateMachine.TryToGetAimType(nearestAim, out nearestAimType))
            {
                m_stateMachine.m_target = nearestAim.transform;
                m_stateMachine.m_targetType = nearestAimType;
                m_stateMachine.ChangeState(NpcStates.Attack);
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
