/*
 * Waits for the connection result. Events and operation responses are refused with false, and the
 * activation, deactivation and update hooks are empty. Only status changes act, moving the game to
 * the connected or the disconnected state.
 */
using ExitGames.Client.Photon;

namespace MMO.Client.Unity.GameStates
{
	public class WaitingForConnect : IGameState
	{
		private NetGame m_game = null;

		public static IGameState Create(NetGame game)
		{
			return new WaitingForConnect(game);
		}

		public GameState State
		{
			get { return GameState.WaitForConnect; }
		}

		protected WaitingForConnect(NetGame game)
		{
			m_game = game;
		}

		public void OnActivate()
		{
		}

		public void OnDeactivate()
		{
		}

		public void OnUpdate()
		{
		}

		public bool OnEventReceive(EventData eventData)
		{
			return false;
		}

		public bool OnOperationResponse(OperationResponse operationResponse)
		{
			return false;
		}

		public bool OnStatusChanged(StatusCode statusCode)
		{
			// Connect calls SetConnected, and the five disconnect codes call SetDisconnected. Both
			// return true, while any other code returns false.
			switch (statusCode)
			{
				case StatusCode.Connect:
					m_game.SetConnected();
					break;
				case StatusCode.Disconnect:
				case StatusCode.TimeoutDisconnect:
				case StatusCode.DisconnectByServer:
				case StatusCode.DisconnectByServerUserLimit:
				case StatusCode.DisconnectByServerLogic:
					m_game.SetDisconnected(statusCode);
					break;
				default:
					return false;
			}
			return true;
		}
	}
}
