/*
 * Outcome codes that operation handlers' Start and Update calls return.
 */
namespace MMO.Common
{
    public enum EOpRet:int
    {
        SUCCESS,
        IN_PROGRESS,
        FAULED
    }
}
