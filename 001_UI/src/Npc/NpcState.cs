/*
 * Base class for NPC states. Each state keeps the machine it belongs to and reaches the owner
 * through it, and Enter and Exit are optional hooks around the Update the machine calls every
 * tick.
 */
using LevelObjects;

namespace Npc
{
    public abstract class NpcState
    {
        protected readonly NpcStateMachine m_stateMachine;

        protected NpcState(NpcStateMachine stateMachine)
        {
            m_stateMachine = stateMachine;
        }

        protected ForeignPlayer Owner
        {
            get { return m_stateMachine.Owner; }
        }

        public virtual void Enter()
        {
        }

        public virtual void Exit()
        {
        }

        public abstract void Update();
    }
}
