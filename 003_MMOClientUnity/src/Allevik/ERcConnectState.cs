/*
 * Lists three connection states, from disconnected through waiting to connected.
 */
namespace MMO.Client.Unity.Allevik
{
	public enum ERcConnectState
	{
		DISCONNECT,
		WAITING_FOR_CONNECT,
		CONNECT
	}
}
