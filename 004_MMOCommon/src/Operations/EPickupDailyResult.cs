/*
 * Byte result codes for a daily gift pickup; SUCCESS is 0.
 */
namespace MMO.Common.Operations
{
    public enum EPickupDailyResult : byte
    {
        SUCCESS = 0,
        GET_ALL_GIFTS = 1,
        OLD_GIFT_TABLE = 2
    }
}
