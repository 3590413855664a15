/*
 * Callback interface through which a NetGame reports to its host. It carries logging, connection
 * and disconnection, spawning the local player, item and scene object changes, kill notices and
 * the end of a game.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MMO.Client.Unity.World.Rules;
using MMO.Client.Unity.World.Objects;
using ExitGames.Client.Photon;

namespace MMO.Client.Unity
{
    public interface IGameListener
    {
        bool IsDebugLogEnabled { get; }
        void LogDebug(NetGame game, String message);
        void LogError(NetGame game, String message);
        void OnConnect(NetGame game);
        /// <summary>
        /// Passes the player's item, the prefab name to spawn and the world position.
        /// </summary>
        void OnSpawnLocalPlayer(NetGame game, Item item, String strPrefabName, Vector3 pos);
        void OnDisconnect(NetGame game, StatusCode returnCode);
        void OnItemAdded(NetGame game, Item item);
        void OnItemRemoved(NetGame game, Item item);
        void OnSceneObjectAdded(SceneObjectWrapper so);
        void ShowKillInfo(NetGame game, String killer, String target, bool killerIsAi, bool targetIsAi);
        /// <summary>
        /// Passes the winning team number and a list of per-player results.
        /// </summary>
        void OnGameEnd(int iWinnerTeam, List<PlayerInfo> arPlayersInfo);
    }
}
