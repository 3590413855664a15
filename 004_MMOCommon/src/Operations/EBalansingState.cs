/*
 * Open or closed state stored as an int, 0 or 1.
 */
namespace MMO.Common.Operations
{
    public enum EBalansingState : int
    {
        eOPEN = 0,
        eCLOSE = 1
    }
}
