namespace Npc
{
    /// <summary>
    /// What an NPC aims at.
    /// </summary>
    public enum TargetType
    {
        None,
        Player,
        Npc,
        Base
    }
}
