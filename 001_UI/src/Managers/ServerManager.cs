/*
 * Chooses and applies the game server address and keeps per-host account GUIDs. DeterminateIp asks
 * a router endpoint for the address only when the region setting is 2; otherwise it marks the
 * address as settled at once. A returned address that is not one of the two regular hosts is used
 * directly. For a regular host, the saved HostArea is used if one was chosen earlier; otherwise
 * the regular hosts are pinged and the fastest wins. The chosen host gets port 5040, is written to
 * the client settings and GameSettings, and the RC client is then initialised. The GUID hooks read
 * and write a persisted map keyed by the current GameSettings host.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core;
using MMO.Common;
using MMO.Common.Operations;
using Allevik;
using UnityEngine;
using Utils;

namespace Managers
{
    /// <summary>
    /// Result of pinging one regular host: its address, the display name from s_regularHostsNames,
    /// and the ping's MsTimes value.
    /// </summary>
    public struct HostInfo
    {
        public readonly string m_host;
        public readonly string m_name;
        public readonly int m_ping;

        public HostInfo(string host, string name, int ping)
        {
            m_host = host;
            m_name = name;
            m_ping = ping;
        }
    }

    public class ServerManager : MonoBehaviour
    {
        /// <summary>
        /// Persisted map from host to account GUID, stored as a whole struct under the key
        /// ACCOUNT_AREA_GUIDS.
        /// </summary>
        [Serializable]
        private struct AccountAreaGuids
        {
            public Dictionary<string, string> m_hostsGuids;
            
            /// <summary>
            /// Returns an empty string both when the host has no entry and when the map has not
            /// been created yet.
            /// </summary>
            public string GetGuid( string host )
            {
                if( m_hostsGuids == null )
                {
                    m_hostsGuids = new Dictionary<string, string>();
                    return string.Empty;
                }
                string guid;
                if( m_hostsGuids.TryGetValue( host, out guid ) )
                {
                    return guid;
                }
                return string.Empty;
            }

            /// <summary>
            /// Creates the map on first use and overwrites any GUID already stored for the host.
            /// </summary>
            public void SetGuid( string host, string guid )
            {
                if( m_hostsGuids == null )
                {
                    m_hostsGuids = new Dictionary<string, string>();
                }
                m_hostsGuids[host] = guid;
            }

        }

        /// <summary>
        /// Only these hosts are pinged, and a router answer matching one of them triggers the area
        /// choice instead of being used directly.
        /// </summary>
        private readonly HashSet<string> s_regularHosts = new HashSet<string>
        {
            "ru.gamehost.example",
            "us.gamehost.example"
        };

        /// <summary>
        /// Every regular host needs an entry here, because both ping coroutines index this map by
        /// host with no missing-key check.
        /// </summary>
        private readonly Dictionary<string, string> s_regularHostsNames = new Dictionary<string, string>
        {
            { "ru.gamehost.example", "RUS" },
            { "us.gamehost.example", "USA" }
        };

        private static ServerManager s_manager;
        private readonly Dictionary<string, HostInfo> m_hosts;
        /// <summary>
        /// True once an address has been applied, or at once outside region 2; cleared when a new
        /// determination starts and when the server address changes.
        /// </summary>
        private bool m_ipIsDeterminated;

        public UI.ChooseServer.ServerChooseController m_chooseServerWindowPrefab;

        /// <summary>
        /// Handles kept so a running coroutine can be stopped before it is restarted or when its
        /// result becomes stale.
        /// </summary>
        private Coroutine m_findingHost;
        private Coroutine m_determinatingIp;
        private Coroutine m_tryToShowHostChooseWindow;
        private Coroutine m_pingRegularHosts;

        public ServerManager()
        {
            m_hosts = new Dictionary<string, HostInfo>();
        }

        /// <summary>
        /// Falls back to searching the scene when Awake has not run yet; if there is no
        /// ServerManager, it logs an error and returns null.
        /// </summary>
        public static ServerManager Instance
        {
            get
            {
                if (s_manager == null)
                {
                    s_manager = FindObjectOfType(typeof (ServerManager)) as ServerManager;
                    if (s_manager == null)
                    {
                        Debug.LogError("There needs to be one active ServerManager script on a GameObject in your scene.");
                    }
                }
                return s_manager;
            }
        }

        public Dictionary<string, HostInfo> Hosts { get { return m_hosts; } }

        /// <summary>
        /// Stored in PlayerPrefs as 0 or 1 and saved at once, so a choice made through the host
        /// window survives restarts.
        /// </summary>
        private bool DetermitedHostArea
        {
            get { return PlayerPrefs.GetInt("HAS_DETERMINATED_HOST_AREA", 0) > 0; }
            set
            {
                PlayerPrefs.SetInt("HAS_DETERMINATED_HOST_AREA", value ? 1 : 0);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Regular host chosen by ping in the choose-window flow, stored without a port;
        /// DeterminateIp adds the port when it uses it.
        /// </summary>
        public string HostArea
        {
            get { return PlayerPrefs.GetString("PLAYER_HOST_AREA", string.Empty); }
            set
            {
                PlayerPrefs.SetString("PLAYER_HOST_AREA", value);
                PlayerPrefs.Save();
            }
        }

        public bool IpIsDeterminated { get { return m_ipIsDeterminated; }}

        /// <summary>
        /// Each get loads a fresh copy of the struct; a change takes effect only when the modified
        /// copy is assigned back, which saves it.
        /// </summary>
        private AccountAreaGuids Guids
        { 
            get { return LocaleStorage.Instance.LoadStruct( "ACCOUNT_AREA_GUIDS", new AccountAreaGuids() ); } 
            set { LocaleStorage.Instance.SaveStruct(  "ACCOUNT_AREA_GUIDS", value ); }
        } 

        /// <summary>
        /// Hooks GUID lookup and storage into the RC client, so account GUIDs are kept per server
        /// host.
        /// </summary>
        private void Awake()
        {
            SingletonUtils.SetupSingleton( ref s_manager, this );

            RcClient.Instance.Rc.SetupGetGuidHandler( GetGuidHook );
            RcClient.Instance.Rc.SetupSetGuidHandler( SetGuidHook );
            RcClient.Instance.Settings.onServerAddressChanged += OnServerAddressChanged;
        }

        private void Start()
        {

        }

        /// <summary>
        /// An address change makes any determination in progress stale, so it is stopped and the
        /// flag is cleared; DeterminateIp must be called again.
        /// </summary>
        private void OnServerAddressChanged()
        {
            if (m_determinatingIp != null)
            {
                StopCoroutine(m_determinatingIp);
                m_determinatingIp = null;
            }
            m_ipIsDeterminated = false;
        }

        /// <summary>
        /// Substitutes the stored GUID for the current host when one exists and returns true;
        /// otherwise it returns false with the GUID passed in unchanged.
        /// </summary>
        private bool GetGuidHook( string currentguid, out string resultguid )
        {
            resultguid = currentguid;

            var allGuids = Guids;
            // The key is the host saved in GameSettings, which hostResolve stores with the port,
            // so GUIDs are kept per host and port.
            if (!String.IsNullOrEmpty(allGuids.GetGuid(GameSettings.SettingsDataStorage.m_host)))
            {
                resultguid = allGuids.GetGuid(GameSettings.SettingsDataStorage.m_host);
                return true;
            }
            return false;
        }

        private void SetGuidHook( string guid )
        {
            var allGuids = Guids;
            allGuids.SetGuid( GameSettings.SettingsDataStorage.m_host, guid );
            // Writing the copy back is what persists the change.
            Guids = allGuids;
        }

        public void DeterminateIp()
        {
            m_determinatingIp = StartCoroutine(DeterminateIp_INTERNAL());
        }

        /// <summary>
        /// Waits one frame after reading the region. Outside region 2 it only marks the address as
        /// settled, and on a request error it stops with the flag still false.
        /// </summary>
        private IEnumerator DeterminateIp_INTERNAL()
        {
            m_ipIsDeterminated = false;
            var isRu = GameSettings.SettingsDataStorage.m_region == 2;
            yield return null;
            if (!isRu)
            {
                m_ipIsDeterminated = true;
                yield break;
            }

            // The router endpoint is queried with Login.PROTOCOL_ID, and the response body is
            // taken as a bare host name.
            var www = new WWW(( "http://ru.gamehost.example/rest/10/router.php?v=" + Login.PROTOCOL_ID ));
            while (!www.isDone)
            {
                yield return www;
            }
            if (www.error != null)
            {
                // The error is reported as an analytics event, and nothing is applied, so
                // IpIsDeterminated stays false.
                GoogleAnalytics.Client.SendEventHit("Error","WWW", www.error);
                www.Dispose();
                yield break;
            }
            Debug.Log("Resolved ip: " + www.text);

            var serverAddress = www.text;
            var serverPort = ":5040";
            www.Dispose();

            // Used by every branch below to apply the chosen host with port 5040, e.g. a saved
            // HostArea of us.gamehost.example becomes us.gamehost.example:5040. The address is set
            // on the settings and the net settings and saved to GameSettings before the flag is
            // raised and the RC client is initialised.
            Action<string> hostResolve = (host) =>
            {
                var address = host + serverPort;
                RcClient.Instance.Settings.ServerAddress = address;
                RcClient.Instance.Rc.NetSettings.ServerAddress = address;
                RcClient.Instance.Settings.ServerAddress = address;

                GameSettings.SaveSetting( data =>
                                              {
                                                  data.m_host = address;
                                                  return data;
                                              } );

                m_ipIsDeterminated = true;
                RcClient.Instance.Init();
            };

            // A router answer outside the regular set is taken as a specific server and applied
            // without pinging.
            if (!s_regularHosts.Contains(serverAddress))
            {
                hostResolve(serverAddress);
                yield break;
            }
            // Both the flag and a non-empty saved area are required before the stored choice
            // replaces a fresh ping.
            if (DetermitedHostArea && !string.IsNullOrEmpty(HostArea))
            {
                hostResolve(HostArea);
                yield break;
            }
            StartCoroutine(PingRegularHosts_INTERNAL((bestHost, hostes) =>
                                                     {
                                                         hostResolve(bestHost);
                                                     }));
        }

        /// <summary>
        /// Runs only in region 2 and only until a host area has been saved; any earlier ping run
        /// started here is stopped first.
        /// </summary>
        public void TryToShowHostChooseWindow()
        {
            var isRu = GameSettings.SettingsDataStorage.m_region == 2;
            if (!isRu)
            {
                return;
            }
            if (DetermitedHostArea)
            {
                return;
            }
            if (m_pingRegularHosts != null)
            {
                StopCoroutine(m_pingRegularHosts);
            }
            m_pingRegularHosts = StartCoroutine(PingRegularHosts_INTERNAL((bestHost, allHosts) =>
            {
                // The fastest host is saved as the area and marked as determined before the window
                // opens, so later calls return early and DeterminateIp reuses this host.
                HostArea = bestHost;
                DetermitedHostArea = true;
                UI.UIManager.Instance().ShowDialog<UI.ChooseServer.ServerChooseController>(m_chooseServerWindowPrefab, (controller, window) =>
                {
                    controller.GetComponent<UI.ModalWindowMember>().Bind(window);
                    window.SetAreaClosable();
                });
            }));
        }

        /// <summary>
        /// Stops an earlier search started here, so only the latest request from this method
        /// delivers a callback.
        /// </summary>
        public void FindBestServerByPing( Action<string, Dictionary<string, HostInfo>> callback )
        {
            if (m_findingHost != null)
            {
                StopCoroutine(m_findingHost);
            }
            m_findingHost = StartCoroutine(PingRegularHosts_INTERNAL(callback));
        }

        /// <summary>
        /// Starts one ping per regular host and waits until all of them are done or about 10
        /// seconds of frame time have passed. It then reports the fastest finished host together
        /// with HostInfo for every host.
        /// </summary>
        private IEnumerator PingRegularHosts_INTERNAL( Action<string, Dictionary<string, HostInfo>> callback )
        {
            var pings = new Dictionary<string, Utils.Ping>();
            foreach (var regularHost in s_regularHosts)
            {
                pings.Add(regularHost, new Utils.Ping(regularHost, this));
            }
            var pingWaitingTime = 10f;
            while (pingWaitingTime > 0f)
            {
                var allDone = true;
                foreach (var ping in pings)
                {
                    // allDone stays true only if every ping reports IsDone.
                    allDone &= ping.Value.IsDone;
                }
                if (allDone)
                {
                    break;
                }
                pingWaitingTime -= Time.deltaTime;
                yield return null;
            }
            // Starts at float.MaxValue so that the first finished ping always becomes the best so
            // far.
            var currentPingValue = float.MaxValue;
            // If no ping finishes in time, the best host stays the first regular host in
            // enumeration order.
            var bestHost = pings.First().Key;
            var hosts = new Dictionary<string, HostInfo>();
            foreach (var pingPair in pings)
            {
                Debug.Log("Current host: " + pingPair.Key + " ping: " + pingPair.Value.Time);

                var ping = pingPair.Value;
                hosts.Add( pingPair.Key, new HostInfo(ping.Host,s_regularHostsNames[ping.Host],ping.MsTimes) );
                // Only finished pings can win, e.g. ru done at 40 and us done at 120 selects ru.
                // An unfinished ping is still listed in hosts with its MsTimes.
                if (pingPair.Value.Time < currentPingValue && pingPair.Value.IsDone)
                {
                    currentPingValue = pingPair.Value.Time;
                    bestHost = pingPair.Key;
                }

                // Each ping is disposed once it has been read, so none outlives this coroutine.
                pingPair.Value.Dispose();
            }

            Debug.Log("Best ping host: " + bestHost + " ping: " + currentPingValue);

            // The callback runs once, on the frame the wait ends.
            callback(bestHost, hosts);
        }

        public void PingServers(Action<Dictionary<string, HostInfo>> callback)
        {
            StartCoroutine(PingHosts_INTERNAL(callback));
        }

        /// <summary>
        /// Same ping-and-wait pattern with a 5-second limit, but it reports every host without
        /// choosing a best one, finished or not.
        /// </summary>
        private IEnumerator PingHosts_INTERNAL(Action<Dictionary<string, HostInfo>> callback)
        {
            var pings = new Dictionary<string, Utils.Ping>();
            foreach (var regularHost in s_regularHosts)
            {
                pings.Add(regularHost, new Utils.Ping(regularHost, this));
            }
            var pingWaitingTime = 5f;
            while (pingWaitingTime > 0f)
            {
                var allDone = true;
                foreach (var ping in pings)
                {
                    allDone &= ping.Value.IsDone;
                }
                if (allDone)
                {
                    break;
                }
                pingWaitingTime -= Time.deltaTime;
                yield return null;
            }

            var hosts = new Dictionary<string, HostInfo>();
            foreach (var pingPair in pings)
            {
                var ping = pingPair.Value;
                hosts.Add(pingPair.Key, new HostInfo(ping.Host, s_regularHostsNames[ping.Host], ping.MsTimes));
                Debug.Log(string.Format("Host: {0} ping: {1}", ping.Host, ping.Time));
                pingPair.Value.Dispose();
            }

            callback(hosts);
        }
    }
}
