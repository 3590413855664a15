/*
 * PlayerInfo is a plain row of one player's end-of-game results. CTF is the capture-the-flag rules
 * object: it holds the synchronised spawn delay and references to both flags and rockets. It
 * forwards kill events to the game listener, and at game end it builds one PlayerInfo per known
 * avatar for the listener's scoreboard.
 */
using System.Collections.Generic;

using UnityEngine;
using MMO.Client.Unity.World.Objects;
using MMO.Common;
using MMO.Common.World.SceneObjectTypes;
using MMO.Common.NetData;

namespace MMO.Client.Unity.World.Rules
{
    public class PlayerInfo
    {
        public string AvatarId { get; set; }
        public string Name { get; set; }
        public int Kills { get; set; }
        public int Deads { get; set; }
        public int Golds { get; set; }
        public int Money { get; set; }
        public int Team { get; set; }
        public int Xp { get; set; }
        public bool IsAi {get;set;}
    }

    public class CTF : SceneRules
    {
        [SynchProperty(ItemFields.SpawnDelay)]
        public float spawnDelay;
        [SynchProperty(ItemFields.RedFlag)]
        public SceneObjectWrapper redFlag;
        [SynchProperty(ItemFields.BlueFlag)]
        public SceneObjectWrapper blueFlag;
        [SynchProperty(ItemFields.RedRocket)]
        public SceneObjectWrapper redRoket;
        [SynchProperty(ItemFields.BlueRocket)]
        public SceneObjectWrapper blueRoket;

        public override void HandleEvent(int iEventId, Dictionary<byte, object> param)
        {
            // Only event 0, kill info, is handled; other ids are ignored.
            switch (iEventId)
            {
                // Kill Info
                case 0:
                    {
                        // The params must hold both flags or the indexer throws; names that are
                        // not strings arrive as null.
                        bool bKillerIsAi = (bool)param[(byte)ItemFields.KillerIsAi];
                        bool bTargetIsAi = (bool)param[(byte)ItemFields.TargetIsAi];
                        NetGame.Instance.GameListener.ShowKillInfo(NetGame.Instance, param[(byte)ItemFields.Killer] as string, param[(byte)ItemFields.Target] as string, bKillerIsAi, bTargetIsAi);

                    }
                    break;
            }
        }

        public override void OnGameEnd(GameEnd data)
        {
            List<PlayerInfo> playersInfo = new List<PlayerInfo>();
            // Players are taken from the gold dictionary's keys; every other result dictionary
            // must hold each of those keys or the indexer throws.
            foreach(string roomItemId in data.m_arAddGolds.Keys)
            {
                Item user;
                // Ids with no local avatar are skipped, so the list may be shorter than the
                // results.
                if (NetGame.Instance.TryGetItem(EItemType.Avatar, roomItemId, out user))
                {
                    PlayerInfo pi = new PlayerInfo
                    {
                        AvatarId = user.Id,
                        Kills = data.m_arKills[roomItemId],
                        Deads = data.m_arDeath[roomItemId],
                        Golds = data.m_arAddGolds[roomItemId],
                        Money = data.m_arAddMoney[roomItemId],
                        Xp = data.m_arXp[roomItemId],
                        Name = user.Property[(byte)ItemFields.Name] as string,
                        IsAi = user.IsAi,
                        Team=user.Team
                    };
                    playersInfo.Add(pi);
                }
            }
            // The list follows the gold dictionary's enumeration order.
            NetGame.Instance.GameListener.OnGameEnd(data.m_iWinnerTeamId, playersInfo);
        }
    }
}
