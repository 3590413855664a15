/*
 * Keeps the list of active starter-pack stock IDs fetched from the RC server, together with the
 * UTC time at which that list expires. Reading ActiveStocks after expiry starts a new request and
 * returns null. Loading the MainHangar scene forces a refresh. When a response arrives, packs
 * whose vehicle the player already owns are left out, the expiry is set from the server's seconds
 * left, and onGetActiveStocks is invoked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MMO.Common;
using Allevik;
using UnityEngine;
using UnityEngine.Events;

public class StocksManager : MonoBehaviour
{
    private static StocksManager s_manager;

    private List<int> m_activeStocks;

    private DateTime m_activeStockTimeOver;

    public UnityAction<List<int>> onGetActiveStocks;

    public static StocksManager Instance
    {
        get
        {
            if( s_manager == null )
            {
                s_manager = FindObjectOfType( typeof( StocksManager ) )as StocksManager;
                if ( s_manager == null )
                {
                    Debug.LogError( "There needs to be one active StocksManager script on a GameObject in your scene." );
                }
            }
            return s_manager;
        }
    }

    /// <summary>
    /// Returns null, not an empty list, whenever the expiry has passed; the refreshed list comes
    /// later through onGetActiveStocks.
    /// </summary>
    public List<int> ActiveStocks
    {
        get
        {
            if (m_activeStockTimeOver > DateTime.UtcNow )
                return m_activeStocks;
            RequestStocks();
            
            return null;
        }
    }

    public int ActiveStockSecondsLeft
    {
        get
        {
            if (m_activeStockTimeOver > DateTime.UtcNow)
                return (int)(m_activeStockTimeOver - DateTime.UtcNow).TotalSeconds;
            return 0;
        }
    }

    void Awake()
    {
        SingletonUtils.SetupSingleton(ref s_manager, this);
        m_activeStocks = new List<int>();
    }

    /// <summary>
    /// The null check skips loads before Awake. In MainHangar the expiry is moved to now so the
    /// list counts as expired before the request.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        if( m_activeStocks == null)
            return;
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "MainHangar")
            return;
        m_activeStockTimeOver = DateTime.UtcNow;
        RequestStocks();
    }

    /// <summary>
    /// Stays true until a response has been handled, so overlapping requests are dropped.
    /// </summary>
    bool m_requesting = false;

    public void Init()
    {
        
    }

    void RequestStocks()
    {
        if (m_requesting)
            return;
        m_requesting = true;
        // The list is replaced before sending, so readers see an empty list until the response
        // fills it.
        m_activeStocks = new List<int>();
        MMO.Client.Unity.Operations.Cl2Rc_GetActiveStocks.SendRequest(RcClient.Instance.Rc, (handler, code) =>
        {
            var myHandler = (MMO.Client.Unity.Operations.Cl2Rc_GetActiveStocks.Handler)handler;
            if ( myHandler.Response.m_stocks != null )
            {
                foreach (var starter in myHandler.Response.m_stocks)
                {
                    // Each returned ID is looked up in the starter_pack table; the first entry of
                    // type vehicle in starter_pack_entry decides whether the pack is skipped.
                    var stock = StaticDb.Instance.starter_pack[starter];
                    var stockVehicle =
                        StaticDb.Instance.starter_pack_entry.Where(
                            sp => sp.Value.starter_pack_id.Value == stock.id.Value && sp.Value.entry_type.Value == "vehicle")
                            .FirstOrDefault();
                    if( stockVehicle.Value != null && RcClient.Instance.Rc.HasVehicle( stockVehicle.Value.external_id.Value ) )
                    {
                        continue;
                    }
                    m_activeStocks.Add(stock.id.Value);
                }
                // If the response has no stocks, the expiry is left as it was.
                m_activeStockTimeOver = DateTime.UtcNow.AddSeconds(myHandler.Response.m_secondsLeft);
            }

            // The flag is still set here, so if the list is still expired, ActiveStocks returns
            // null without starting another request.
            if (onGetActiveStocks != null)
                onGetActiveStocks(ActiveStocks);

            m_requesting = false;
        });
    }

    /// <summary>
    /// Returns false with -1 when no stocks are active or the list has expired. Random.Range with
    /// int bounds excludes the upper bound, so 3 stocks give an index from 0 to 2.
    /// </summary>
    public bool TryPickRandomStock(out int currentStock)
    {
        currentStock = -1;
        if (ActiveStocks == null || ActiveStocks.Count == 0)
            return false;
        // Seeded from whole seconds of play time, so calls within the same second with the same
        // list return the same stock.
        UnityEngine.Random.seed = (int)Time.time;
        currentStock = UnityEngine.Random.Range(0, ActiveStocks.Count);
        currentStock = ActiveStocks[currentStock];
        return true;
    }
}
