/*
 * Defines the client's game state values and the interface that each state implements. It has
 * activation and deactivation hooks, a per-frame update, and handlers for Photon events, operation
 * responses and status changes that each return a bool.
 */
using MMO.Client.Unity;
using ExitGames.Client.Photon;

namespace MMO.Client.Unity.GameStates
{
    public enum GameState
    {
        Connected,
        Disconnected,
        WaitForConnect,
        WorldEntered,
    }

    public interface IGameState
    {
        GameState State { get; }
        void OnActivate();
        void OnDeactivate();
        bool OnEventReceive(EventData eventData);
        bool OnOperationResponse(OperationResponse operationResponse);
        bool OnStatusChanged(StatusCode statusCode);
        void OnUpdate();
    }
}
