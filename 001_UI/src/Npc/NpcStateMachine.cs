/*
 * Holds an NPC's states keyed by byte ids, runs the current one on each Update, and shares the
 * chosen target between states. States are registered once per id, and ChangeState exits the old
 * state before entering the new one. The static view radius, the layer mask and TryToGetAimType
 * are helpers the looking state uses to scan for targets and classify them.
 */
using System.Collections.Generic;
using LevelObjects;
using UnityEngine;

namespace Npc
{
    public class NpcStateMachine
    {
        public static readonly float    s_radiusView = 50f;
        /// <summary>
        /// The mask has every layer set except "Ignore Raycast", so overlaps and raycasts skip that
        /// layer.
        /// </summary>
        public static readonly int      s_ignoreLayer = ~(1 << LayerMask.NameToLayer("Ignore Raycast"));
        /// <summary>
        /// Written by the looking state just before it switches to Attack.
        /// </summary>
        public Transform                m_target;
        public TargetType               m_targetType;

        private readonly Dictionary<byte, NpcState> m_states;
        private readonly ForeignPlayer              m_owner;
        private NpcState                            m_currentState;
        private NpcState                            m_previousState;
        private readonly float                      m_updateTime;

        public NpcStateMachine(ForeignPlayer owner, float updateTime)
        {
            m_owner = owner;
            m_states = new Dictionary<byte, NpcState>();
            m_updateTime = updateTime;
        }

        public ForeignPlayer Owner
        {
            get { return m_owner; }
        }

        public float UpdateTime
        {
            get { return m_updateTime; }
        }

        public void RegisterState(byte stateId, NpcState state)
        {
            // A second registration under the same id is ignored, and the first state stays.
            if (!m_states.ContainsKey(stateId))
            {
                m_states.Add(stateId, state);
            }
        }

        public void ChangeState(byte stateId)
        {
            // Exit runs on the state being left, before the next one enters.
            if (m_currentState != null)
            {
                m_currentState.Exit();
            }
            m_previousState = m_currentState;
            m_currentState = null;
            // An unregistered id leaves no current state, so Update does nothing until a valid
            // ChangeState.
            if (m_states.ContainsKey(stateId))
            {
                m_currentState = m_states[stateId];
            }
            if (m_currentState != null)
            {
                m_currentState.Enter();
            }
        }

        public void Update()
        {
            if (m_currentState == null)
                return;

            m_currentState.Update();
        }

        /// <summary>
        /// Classifies a collider. The Player tag with a Player component gives Player, and with a
        /// ForeignPlayer on the root it gives Npc. The Base tag gives Base. A null collider or any
        /// other tag returns false with None.
        /// </summary>
        public bool TryToGetAimType(Collider collider, out TargetType type)
        {
            type = TargetType.None;
            if (collider == null)
                return false;

            if (collider.tag == "Player")
            {
                Player pl = collider.gameObject.GetComponent<Player>();
                if (pl == null)
                {
                    ForeignPlayer fp = collider.transform.root.gameObject.GetComponent<ForeignPlayer>();
                    if (fp == null)
                        return false;
                    type = TargetType.Npc;
                    return true;
                }
                type = TargetType.Player;
                return true;
            }
            if (collider.tag == "Base")
            {
                type = TargetType.Base;
                return true;
            }
            return false;
        }
    }
}
