/*
 * Photon peer subclass that takes its channel count from NetSettings, owns one OperationsManager
 * bound to itself, and stores the IsRc flag given at construction.
 */
using ExitGames.Client.Photon;
using MMO.Common;
using MMO.Client.Unity.Allevik;

namespace MMO.Client.Unity
{
    public class Peer : PhotonPeer
    {
        private OperationsManager m_operationManager;

        public OperationsManager OpManager { get { return m_operationManager; } }

        public bool IsRc { get; private set; }

        public Peer(IPhotonPeerListener listener, ConnectionProtocol protocolType, bool bToRc) : base(listener, protocolType)
        {
            base.ChannelCount = NetSettings.ChannelCount;

            m_operationManager = new OperationsManager(this);

            IsRc = bToRc;
        }


    }//class
}
