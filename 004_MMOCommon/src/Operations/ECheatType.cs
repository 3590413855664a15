/*
 * Cheat category codes; POSITION, value 0, is the only member.
 */
namespace MMO.Common.Operations
{
    public enum ECheatType : byte
    {
        POSITION = 0
    }
}
