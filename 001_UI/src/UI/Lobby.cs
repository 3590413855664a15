/*
 * Runs the waiting screen during matchmaking. On Start it sends a game request for the current
 * vehicle, and every frame it shows the time elapsed since then. When the server answers with a
 * host and level, the level name is stored and the game connection is initialised with that host.
 * When the connection reports success, the stored level is loaded. Both handlers are subscribed in
 * Start and removed in OnDestroy.
 */
using Core;
using MMO.Client.Unity.Operations;
using MMO.Client.Unity.Allevik;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class Lobby : MonoBehaviour
    {
        public static int SelectedVehicle { get; set; }

        public Text m_findGameTimer;

        private string m_strLevelName;
        private System.DateTime m_startTime;

        void Start()
        {
            m_startTime = System.DateTime.Now;
            Allevik.RcClient.Instance.Rc.OnRequestJoinGame += OnRequestJoinGame;
            Core.Game.Instance.OnConnectingResult += Game_OnConnectingResult;

            GameRequest.SendRequest(Allevik.RcClient.Instance.Rc, HangarController.CurrentVehicleId);
        }

        public void OnCancelRequest()
        {
        }

        void OnDestroy()
        {
            Core.Game.Instance.OnConnectingResult -= Game_OnConnectingResult;
            Allevik.RcClient.Instance.Rc.OnRequestJoinGame -= OnRequestJoinGame;
        }

        void Game_OnConnectingResult(bool bIsConnected)
        {
            // m_strLevelName is set only by OnRequestJoinGame, so that reply must arrive before
            // the connection result for a real level name to be loaded.
            Debug.Log("Game_OnConnectingResult LOAD_LEVEL:" + m_strLevelName);
            if (bIsConnected)
                UIManager.Instance().LoadScene(m_strLevelName);
        }

        void OnRequestJoinGame(string host, string level)
        {
            Debug.Log("OnRequestJoinGame LEVEL:" + level);
            m_strLevelName = level;

            GameSettings gs = new GameSettings();
            gs.ServerAddress = host;
            gs.ApplicationName = "MMO";
            Core.Game.Instance.Init(gs);
        }

        // Update is called once per frame
        void Update()
        {
            // Minutes and seconds are each zero-padded to two digits, so 3 min 7 s shows "03:07".
            // Minutes and Seconds are the 0–59 components, so hours are not shown.
            TimeSpan ts = System.DateTime.Now - m_startTime;

            if (ts.Minutes == 0)
            {
                m_findGameTimer.text = "00";
            }
            else if (ts.Minutes < 10)
            {
                m_findGameTimer.text = "0" + ts.Minutes.ToString();
            }
            else
            {
                m_findGameTimer.text = ts.Minutes.ToString();
            }

            if (ts.Seconds < 10)
                m_findGameTimer.text += ":0" + ts.Seconds.ToString();
            else
                m_findGameTimer.text += ":" + ts.Seconds.ToString();
        }
    }
}
