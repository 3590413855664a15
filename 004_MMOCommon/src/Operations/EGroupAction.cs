/*
 * Group action codes; eREADY here is 1, while EGroupStateCommand.eREADY is 4.
 */
namespace MMO.Common.Operations
{
    public enum EGroupAction : byte
    {
        eEXIT = 0,
        eREADY = 1,
        eNOT_READY = 2,
        eSTART_LOBBY = 3
    }
}
