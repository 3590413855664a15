/*
 * Chat presence codes: entering is 0 and leaving is 1.
 */
namespace MMO.Common.Operations
{
    public enum EChatSatet : byte
    {
        ENTER = 0,
        LEAVE = 1
    }
}
