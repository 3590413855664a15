/*
 * Integer state codes for scene objects and for a game server's match lifecycle, each numbered
 * from zero in declaration order.
 */
namespace MMO.Common
{
    /// <summary>
    /// Состояния объектов
    /// </summary>
    public enum EItemStates : int
	{
        Idle,
        Death,
        Hide,
        VehicleKick,
	}

    /// <summary>
    /// Состояние 
    /// </summary>
    public enum EGameServerSate : int
    {
        IDLE,
        WAIT_PLAYERS,
        REDY_TO_START_GAME,
        GAME,
        GAME_FINISHED,
    }
}
