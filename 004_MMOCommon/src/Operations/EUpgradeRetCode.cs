/*
 * Upgrade result codes; eOK is 0 and the others are 1 to 3.
 */
namespace MMO.Common.Operations
{
    public enum EUpgradeRetCode : int
    {
        eOK = 0,
        eNO_MONEY = 1,
        eOTHER_UPGRADE = 2,
        eINVALID_DATA = 3
    }
}
