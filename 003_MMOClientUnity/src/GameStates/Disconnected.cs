/*
 * Handles the disconnected state. Activation, deactivation and update do nothing, and every event,
 * operation response and status change returns false, so nothing here moves the game to another
 * state.
 */
using ExitGames.Client.Photon;

namespace MMO.Client.Unity.GameStates
{
	public class Disconnected : IGameState
	{
		private NetGame m_game;

		public static IGameState Create(NetGame game)
		{
			return new Disconnected(game);
		}

		public GameState State
		{
			get { return GameState.Disconnected; }
		}

		protected Disconnected(NetGame game)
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
			return false;
		}
	}
}
