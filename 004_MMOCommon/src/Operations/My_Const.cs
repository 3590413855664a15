/*
 * Shared constants: a byte-backed NPC state, byte-coded upgrade types for tower, cannon, armor and
 * engine, and string keys naming gift kinds.
 */
namespace MMO.Common.Operations
{
    public enum NpcState : byte
    {
        Idle = 0,
        Follow = 1,
    }
    public enum EUpgradeType : byte
    {
        eTOWER = 0, // башня 
        eCANNON = 1, // пушка    
        eARMOR = 2, // броня   
        eENGINE = 3, // двигатель
    }

    public static class GiftType
    {
        /// <summary>
        /// Gift kinds are string constants rather than an enum, so each value is its own literal
        /// text.
        /// </summary>
        public const string coins = "coins";
        public const string money = "money";
        public const string vehicle = "vehicle";
        public const string paint = "paint";
    }
}
