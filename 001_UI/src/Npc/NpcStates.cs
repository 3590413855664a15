namespace Npc
{
    /// <summary>
    /// Ids of the NPC states. The state machine keys its states by byte, and the server sends the
    /// current state of an AI tank as a number (ItemFields.State), so the ids are bytes that pass
    /// to and from this type freely.
    /// </summary>
    public struct NpcStates
    {
        public const byte Idle = 0;
        public const byte Looking = 1;
        public const byte Attack = 2;

        private readonly byte m_value;

        private NpcStates(byte value)
        {
            m_value = value;
        }

        public static implicit operator byte(NpcStates state)
        {
            return state.m_value;
        }

        public static implicit operator NpcStates(byte value)
        {
            return new NpcStates(value);
        }
    }
}
