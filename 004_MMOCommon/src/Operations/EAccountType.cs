/*
 * Account role codes; eADMIN matches ELoginType.eADMIN, both 777.
 */
namespace MMO.Common.Operations
{
    public enum EAccountType : int
    {
        eNORMAL = 0,
        eADMIN = 777,
        eCHAT_MODERATOR = 999
    }
}
