/*
 * Login result codes; the four error-named members are negative, from -1 to -4.
 */
namespace MMO.Common.Operations
{
    public enum ELoginType : int
    {
        eFAULED = -1,
        ePROTOCOL_ERROR = -2,
        eNORMAL = 0,
        eADMIN = 777,
        eNOT_FOUND_ACCOUNT = -3,
        eACCOUNT_BANED = -4
    }
}
