/*
 * Lazily created singleton that owns the Rc connection object, its UDP Peer and the settings that
 * hold the server address, and acts as the IRcListener for connect and disconnect callbacks.
 * Instance builds and initialises it on first access. Connect then starts the connection, and
 * OnUpdate must be called regularly to pump Rc. Each state change is passed on through
 * OnChangeConnectState, and a disconnect reloads the "Start" scene.
 */
using Core;
using ExitGames.Client.Photon;
using MMO.Client.Unity;
using MMO.Client.Unity.Allevik;
using UI;
using UnityEngine;

namespace Allevik
{
    public class RcClient : IRcListener
    {
        private Rc                      m_rc;
        private Peer                    m_peer;
        private GameSettings            m_settings = new GameSettings();

        public System.Action<ERcConnectState> OnChangeConnectState;

        static RcClient                 s_rc;


        public RcClient()
        {
        }

        public static RcClient Instance
        {
            get
            {
                // The first access creates and initialises the instance; later accesses return
                // that same object.
                if (s_rc == null)
                {
                    s_rc = new RcClient();
                    s_rc.Init();
                }
                return s_rc;
            }
        }

        public ERcConnectState ConnectState
        {
            get { return m_rc.ConnectState; }
        }

        public Rc Rc
        {
            get { return m_rc; }
        }

        public GameSettings Settings
        {
            get { return m_settings; }
        }

        public void Init()
        {
            // The address has to be set before Rc is built, because Rc receives m_settings here.
            m_settings.ServerAddress = GameSettings.SettingsDataStorage.m_host; 
            m_rc = new Rc(this, m_settings);
            m_peer = new Peer(m_rc, ConnectionProtocol.Udp, true);
        }

        public void OnUpdate()
        {
            m_rc.Update();
        }

        public bool Connect()
        {
            Debug.Log(string.Format("Start connecting to <{0}>", m_settings.ServerAddress));
            bool bSuccess = m_rc.Init(m_peer);
            // The state is reported right after the Init call, whether or not it succeeded.
            if (OnChangeConnectState!=null)
                OnChangeConnectState(ConnectState);
            return bSuccess;
        }

        public void OnConnect()
        {
            Debug.Log("Connected to allevik.");
            if (OnChangeConnectState != null)
                OnChangeConnectState(ConnectState);
        }

        public void Disconnect()
        {
            m_peer.Disconnect();
        }

        public void OnDisconnect(StatusCode returnCode)
        {
            Debug.Log("Disconnect from allevik. Code:"+returnCode.ToString());
            if (OnChangeConnectState != null)
                OnChangeConnectState(ConnectState);
            // Any disconnect, whatever its status code, returns the UI to the "Start" scene.
            UIManager.Instance().LoadScene("Start");
        }
        public void OnLogining(int iAccountId, string strToken)
        {
        }
    }
}
