/*
 * Byte platform codes: NONE is 0 and the others are 13, 26 and 39.
 */
namespace MMO.Common.Operations
{
    public enum EGamePlatfrom : byte
    {
        NONE = 0,
        GOOGLE_PLAY = 13,
        GAME_CENTER = 26,
        WP8 = 39,
    }
}
