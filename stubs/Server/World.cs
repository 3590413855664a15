// Plain stand-in of the game server's world, written for this project: the avatars of the clients
// that entered it, their moves and looks passed on to the others. A battle asked for in the lobby
// (GameRequest) adds one AI-flagged tank of the other team; moving tanks go on at their velocity,
// shots hit the nearest enemy in the line of fire, dead tanks respawn when their count ends (a
// player earlier for money), a tank whose ammo equipment is spent is kicked (VehicleKick) and comes
// back as the dead do (a player out of ammo in every tank leaves with the level's end reward), a
// kill goes to the level's rules as their kill event, and the match ends (GameEnd) when a team
// reaches the kills to win or the time runs out.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using MMO.Common;
using MMO.Common.NetData;
using MMO.Common.Operations;

namespace Server
{
    public partial class Account
    {
        /// <summary>
        /// The vehicle of the battle asked for; 0 when none was asked for.
        /// </summary>
        public int BattleVehicleId;
    }

    public class Avatar
    {
        public string Id;
        public Client Client;
        public Account Account;
        public float X, Y, Z, Rotation;
        public int Revision = 1;
        public Dictionary<byte, object> Properties = new Dictionary<byte, object>();
        public EItemStates State = EItemStates.Idle;
        public int NextVehicleId;
        public long LastAttackMs = long.MinValue / 2;
        public long DiedMs;
        public float SpawnX, SpawnZ;
        // Players only: the velocity of the last Move, kept up until the next, and the money paid
        // for early respawns this battle.
        public float VelX, VelZ;
        public bool Moving;
        public int SpentMoney;
        // AI only: whether it drives, and where to.
        public bool Running = true;
        public float TargetX;

        public int Team { get { return (int)Properties[(byte)ItemFields.Team]; } }
        public bool IsAi { get { return (bool)Properties[(byte)ItemFields.Ai]; } }
    }

    public partial class World
    {
        public const string Name = "Level1";
        public const int KillsToWin = 5;
        public static long MatchMs = 5 * 60 * 1000;
        public const long RespawnAiMs = 5000;
        /// <summary>
        /// The early respawn's price; the client's RespTimeDlg lets it be pressed from this money on.
        /// </summary>
        public const int RespawnPrice = 2;
        public const float Range = 30.0f;
        public const float HitRadius = 1.5f;
        /// <summary>
        /// The level's rules object (its UniqueId), to which the kill events go.
        /// </summary>
        public const int RulesObjectId = 1;

        private readonly Host m_host;
        private readonly List<Avatar> m_avatars = new List<Avatar>();
        private int m_nextId;
        private readonly Stopwatch m_clock = Stopwatch.StartNew();
        private readonly Dictionary<int, int> m_teamKills = new Dictionary<int, int>();
        private long m_matchStartMs = -1;
        private long m_lastAiMoveMs;

        /// <summary>
        /// A dead player's wait for the respawn: the count that the client's RespTimeDlg shows.
        /// </summary>
        public long RespawnPlayerMs = 10000;

        public World(Host host)
        {
            m_host = host;
            host.Handle<EnterToWorld.Request, EnterToWorld.Response>(EType.EnterToWorld, Enter);
            host.Handle<GetProperties.Request, GetProperties.Response>(EType.GetProperties, GetProperties);
            host.Handle<Move.Request, Move.Response>(EType.Move, Move);
            host.Handle<LookToPoint.Request, LookToPoint.Response>(EType.LookToPoint, LookToPoint);
            host.Handle<ExitWorld.Request, ExitWorld.Response>(EType.ExitWorld, (client, request, response) => Leave(client));
            HandleScene();
            host.Handle<GameRequest.Request, GameRequest.Response>(EType.GameRequest, GameRequest);
            host.Handle<TryAttack.Request, TryAttack.Response>(EType.TryAttack, TryAttack);
            host.Handle<CreateExplosion.Request, CreateExplosion.Response>(EType.CreateExplosion, CreateExplosion);
            host.Handle<Cl2Sv_TryToRespawn.Request, Cl2Sv_TryToRespawn.Response>(EType.Cl2Sv_TryToRespawn, (client, request, response) => EarlyRespawn(client.Avatar));
            host.Handle<Cl2Sv_TryToChangeVehicle.Request, Cl2Sv_TryToChangeVehicle.Response>(EType.Cl2Sv_TryToChangeVehicle, ChangeVehicle);
            host.Handle<Cl2Sv_ChangeAiState.Request, Cl2Sv_ChangeAiState.Response>(EType.Cl2Sv_ChangeAiState, ChangeAiState);
        }

        private long Now { get { return m_clock.ElapsedMilliseconds; } }

        /// <summary>
        /// Lobby side: a logged-in account asks for a battle in one of its vehicles; it is sent to
        /// this program's game server and level.
        /// </summary>
        private void GameRequest(Client client, GameRequest.Request request, GameRequest.Response response)
        {
            if (client.Account == null || !StaticDb.Instance.vehicle.ContainsKey(request.m_iVehicleId))
                return;

            client.Account.BattleVehicleId = request.m_iVehicleId;
            client.Send(new Rc2Cl_JoinGame("127.0.0.1:" + m_host.Port, client.Account.Token, Name));
        }

        private void Enter(Client client, EnterToWorld.Request request, EnterToWorld.Response response)
        {
            var account = m_host.Lobby.Find(request.m_iAccountId);
            bool bBattle = account != null && account.Token == request.m_strToken && account.BattleVehicleId > 0;
            var avatar = new Avatar { Id = "avatar" + (++m_nextId), Client = client, Account = account, X = 5 * m_avatars.Count };
            avatar.SpawnX = avatar.X;
            avatar.Properties[(byte)ItemFields.Name] = account != null ? account.Name : "player" + request.m_iAccountId;
            avatar.Properties[(byte)ItemFields.Xp] = account != null ? account.Xp : 0;
            // A group's members land on one team.
            var mate = account != null && account.Group != null ? m_avatars.Find(a => a.Account != null && a.Account.Group == account.Group) : null;
            avatar.Properties[(byte)ItemFields.Team] = mate != null ? mate.Team : m_avatars.Count(a => !a.IsAi) % 2 + 1;
            avatar.Properties[(byte)ItemFields.Ai] = false;
            SetVehicle(avatar, bBattle ? account.BattleVehicleId : 1);
            SetEquipment(avatar);
            avatar.Properties[(byte)ItemFields.Weapon] = 1;
            avatar.Properties[(byte)ItemFields.AttackCooldown] = 1000;
            avatar.Properties[(byte)ItemFields.Kills] = 0;
            avatar.Properties[(byte)ItemFields.Deaths] = 0;
            client.Avatar = avatar;

            response.m_itemId = avatar.Id;
            response.m_fPositionX = avatar.X;
            response.m_strWorldName = Name;
            response.m_fTopLeftX = -50;
            response.m_fTopLeftZ = 50;
            response.m_fBottomRightX = 50;
            response.m_fBottomRightZ = -50;
            response.m_fTileDimensionsX = response.m_fTileDimensionsY = response.m_fTileDimensionsZ = 1;

            foreach (var other in m_avatars)
            {
                client.Send(Subscribed(other));
                if (other.Client != null)
                    other.Client.Send(Subscribed(avatar));
            }
            m_avatars.Add(avatar);

            if (bBattle)
                StartBattle(avatar);
            if (bBattle)
                SendScene(client);
        }

        /// <summary>
        /// The first player of a battle starts the match and gets an AI tank of the other team.
        /// </summary>
        private void StartBattle(Avatar player)
        {
            if (m_matchStartMs < 0)
            {
                m_matchStartMs = m_lastAiMoveMs = Now;
                m_teamKills.Clear();
                ResetScene();
            }
            if (m_avatars.Exists(a => a.IsAi))
                return;

            var ai = new Avatar { Id = "ai" + (++m_nextId), X = player.X + 20, Z = player.Z + 20, Rotation = 180 };
            ai.SpawnX = ai.TargetX = ai.X;
            ai.SpawnZ = ai.Z;
            ai.Properties[(byte)ItemFields.Name] = "NPC.NAME";
            ai.Properties[(byte)ItemFields.Team] = 3 - player.Team;
            ai.Properties[(byte)ItemFields.Ai] = true;
            SetVehicle(ai, 1);
            ai.Properties[(byte)ItemFields.Weapon] = 1;
            ai.Properties[(byte)ItemFields.AttackCooldown] = 1000;
            ai.Properties[(byte)ItemFields.Kills] = 0;
            ai.Properties[(byte)ItemFields.Deaths] = 0;
            m_avatars.Add(ai);
            SendToOthers(ai, Subscribed(ai));
        }

        private static void SetVehicle(Avatar avatar, int vehicleId)
        {
            var vehicle = StaticDb.Instance.vehicle[vehicleId];
            avatar.Properties[(byte)ItemFields.VehicleId] = vehicle.id.Value;
            avatar.Properties[(byte)ItemFields.Hp] = (int)vehicle.hardness.Value;
            avatar.Properties[(byte)ItemFields.HpMax] = (int)vehicle.hardness.Value;
            avatar.Properties[(byte)ItemFields.Velocity] = (int)vehicle.speed.Value;
        }

        /// <summary>
        /// The equipment that the account's item of the avatar's vehicle carries: entry id to count.
        /// </summary>
        private static void SetEquipment(Avatar avatar)
        {
            var equipment = new Dictionary<int, int>();
            var item = avatar.Account != null ? avatar.Account.Items.Find(i => i.VehicleId == (int)avatar.Properties[(byte)ItemFields.VehicleId]) : null;
            for (int i = 0; item != null && i < item.SlotTypes.Length; ++i)
            {
                if (item.SlotTypes[i] > 0)
                    equipment[item.SlotTypes[i]] = equipment.ContainsKey(item.SlotTypes[i]) ? equipment[item.SlotTypes[i]] + item.SlotCounts[i] : item.SlotCounts[i];
            }
            avatar.Properties[(byte)ItemFields.Equipment] = equipment;
        }

        /// <summary>
        /// A shot of an equipment's weapon spends its bullets from the avatar and the account's item;
        /// false when the equipment carried for the weapon has too few. A tank left without ammo is
        /// kicked.
        /// </summary>
        private bool SpendAmmo(Avatar avatar, StaticData.weapon weapon)
        {
            object value;
            var equipment = avatar.Properties.TryGetValue((byte)ItemFields.Equipment, out value) ? new Dictionary<int, int>((Dictionary<int, int>)value) : null;
            var entries = equipment == null ? new List<int>() : equipment.Keys.Where(id => StaticDb.Instance.equipment_entry[id].weapon_id.Value == weapon.id.Value).ToList();
            if (entries.Count == 0)
                return true;
            int entry = entries.Find(id => equipment[id] >= weapon.bullets_per_attack.Value);
            if (entry == 0)
                return false;

            equipment[entry] -= weapon.bullets_per_attack.Value;
            var item = avatar.Account.Items.Find(i => i.VehicleId == (int)avatar.Properties[(byte)ItemFields.VehicleId]);
            int slot = Array.IndexOf(item.SlotTypes, entry);
            item.SlotCounts[slot] = Math.Max(0, item.SlotCounts[slot] - weapon.bullets_per_attack.Value);
            SetProperty(avatar, ItemFields.Equipment, equipment);
            if (StaticDb.Instance.equipment_entry[entry].type.Value == "ammo" && equipment.All(pair => pair.Value <= 0 || StaticDb.Instance.equipment_entry[pair.Key].type.Value != "ammo"))
            {
                ChangeState(avatar, EItemStates.VehicleKick);
                avatar.DiedMs = Now;
            }
            return true;
        }

        public void Leave(Client client)
        {
            var avatar = client.Avatar;
            if (avatar == null || !m_avatars.Remove(avatar))
                return;

            client.Avatar = null;
            SendToOthers(avatar, new ItemUnsubscribed { m_itemType = (byte)EItemType.Avatar, m_itemId = avatar.Id });
            // Out of ammo in every tank of its slots (as EmptyAmmoFinalDlg finds it), a player leaves the
            // match with the level's end reward that the dialog shows.
            var account = avatar.Account;
            if (m_matchStartMs >= 0 && account != null && account.VehicleSlots.All(id => id <= 0 || account.Items.Find(i => i.VehicleId == id).SlotCounts.All(count => count <= 0)))
            {
                int golds, money;
                PayEndReward(account, 1, out golds, out money);
            }

            // A world without players ends its match and loses its AI tank.
            if (!m_avatars.Exists(a => a.Client != null))
            {
                m_avatars.Clear();
                m_matchStartMs = -1;
            }
        }

        /// <summary>
        /// Drives the AI tank and the moving players, brings the dead back when their count ends, and
        /// ends the match when the time is up.
        /// </summary>
        public void Update()
        {
            if (m_matchStartMs < 0)
                return;

            long now = Now;
            if (now - m_matchStartMs >= MatchMs)
            {
                EndMatch();
                return;
            }

            float dt = (now - m_lastAiMoveMs) / 1000.0f;
            if (dt < 0.2f)
                return;
            m_lastAiMoveMs = now;
            UpdateScene(now);

            foreach (var player in m_avatars.FindAll(a => !a.IsAi))
            {
                if ((player.State == EItemStates.Death || player.State == EItemStates.VehicleKick) && now - player.DiedMs >= RespawnPlayerMs)
                {
                    Respawn(player);
                }
                else if (player.Moving && player.State == EItemStates.Idle)
                {
                    player.X += player.VelX * dt;
                    player.Z += player.VelZ * dt;
                    SendMoved(player, player.VelX, player.VelZ, true);
                }
            }

            foreach (var ai in m_avatars.FindAll(a => a.IsAi))
            {
                if (ai.State == EItemStates.Death)
                {
                    if (now - ai.DiedMs >= RespawnAiMs)
                        Respawn(ai);
                    continue;
                }
                if (!ai.Running)
                    continue;

                // Drives back and forth along x, ten units either side of where it came in.
                if (Math.Abs(ai.TargetX - ai.X) < 0.5f)
                    ai.TargetX = ai.TargetX > ai.SpawnX ? ai.SpawnX - 10 : ai.SpawnX + 10;
                float speed = (int)ai.Properties[(byte)ItemFields.Velocity];
                float step = Math.Sign(ai.TargetX - ai.X) * Math.Min(speed * dt, Math.Abs(ai.TargetX - ai.X));
                ai.X += step;
                SendMoved(ai, Math.Sign(step) * speed, 0, true);
            }
        }

        /// <summary>
        /// The avatar's place and velocity (z in the event's y, as the client reads it) to the others.
        /// </summary>
        private void SendMoved(Avatar avatar, float velX, float velZ, bool bMove)
        {
            SendToOthers(avatar, new ItemMoved
            {
                m_itemType = (byte)EItemType.Avatar, m_itemId = avatar.Id, m_fTargetPosX = avatar.X, m_fTargetPosY = avatar.Y, m_fTargetPosZ = avatar.Z,
                m_fSvVelX = velX, m_fSvVelY = velZ, m_bMove = bMove
            });
        }

        /// <summary>
        /// A shot of the client's avatar, or of the AI tank that the client drives: it hits the
        /// nearest living enemy in the line of fire within range.
        /// </summary>
        private void TryAttack(Client client, TryAttack.Request request, TryAttack.Response response)
        {
            var attacker = request.m_isAi ? Find(request.m_itemId) : Own(client, request.m_itemId);
            StaticData.weapon weapon;
            if (attacker == null || (request.m_isAi && !attacker.IsAi) || attacker.State != EItemStates.Idle
                || !StaticDb.Instance.weapon.TryGetValue(request.m_iWeaponId, out weapon))
                return;
            if (Now - attacker.LastAttackMs < (long)(weapon.cooldown.Value * 1000) || !SpendAmmo(attacker, weapon))
                return;

            attacker.LastAttackMs = Now;
            response.m_bSuccess = true;
            if (Interact(attacker, weapon))
                return;

            float dirX = request.m_fSpawnDirX, dirZ = request.m_fSpawnDirZ;
            float length = (float)Math.Sqrt(dirX * dirX + dirZ * dirZ);
            if (length <= 0)
                return;
            dirX /= length;
            dirZ /= length;

            Avatar target = null;
            float nearest = Range;
            foreach (var other in m_avatars)
            {
                if (other.Team == attacker.Team || other.State != EItemStates.Idle)
                    continue;
                float vx = other.X - request.m_fSpawnPosX, vz = other.Z - request.m_fSpawnPosZ;
                float along = vx * dirX + vz * dirZ;
                float across = Math.Abs(vx * dirZ - vz * dirX);
                if (along > 0 && along < nearest && across < HitRadius)
                {
                    nearest = along;
                    target = other;
                }
            }
            if (HitBase(attacker, request.m_fSpawnPosX, request.m_fSpawnPosZ, dirX, dirZ, nearest, StaticDb.Instance.bullet[weapon.bullet_id.Value].power.Value))
                return;
            if (target != null)
                Damage(attacker, target, StaticDb.Instance.bullet[weapon.bullet_id.Value].power.Value);
        }

        /// <summary>
        /// An explosion at a point: the bullet's power hits every living enemy of the item within
        /// three units.
        /// </summary>
        private void CreateExplosion(Client client, CreateExplosion.Request request, CreateExplosion.Response response)
        {
            var attacker = request.m_isAi ? Find(request.m_itemId) : Own(client, request.m_itemId);
            if (attacker == null)
                return;

            response.m_bSuccess = true;
            response.m_itemId = request.m_itemId;
            if (request.m_bSafely)
                return;

            var weapon = StaticDb.Instance.weapon[(int)attacker.Properties[(byte)ItemFields.Weapon]];
            int power = StaticDb.Instance.bullet[weapon.bullet_id.Value].power.Value;
            foreach (var other in m_avatars.ToArray())
            {
                float dx = other.X - request.m_fPosX, dz = other.Z - request.m_fPosZ;
                if (other.Team != attacker.Team && other.State == EItemStates.Idle && dx * dx + dz * dz < 9.0f)
                    Damage(attacker, other, power);
            }
        }

        private void Damage(Avatar attacker, Avatar target, int damage)
        {
            if (Shielded(target))
                return;
            int hp = Math.Max(0, (int)target.Properties[(byte)ItemFields.Hp] - damage);
            SetProperty(target, ItemFields.Hp, hp);
            SendToAll(new Sv2Cl_DamagedTargets(new[] { target.Id }, damage));
            if (hp > 0)
                return;

            ChangeState(target, EItemStates.Death);
            target.DiedMs = Now;
            AddDrop(target.X, target.Z);
            SetProperty(target, ItemFields.Deaths, (int)target.Properties[(byte)ItemFields.Deaths] + 1);
            SetProperty(attacker, ItemFields.Kills, (int)attacker.Properties[(byte)ItemFields.Kills] + 1);
            SendToAll(new SceneObjectEvent(RulesObjectId, 0, new Dictionary<byte, object>
            {
                { (byte)ItemFields.Killer, attacker.Properties[(byte)ItemFields.Name] }, { (byte)ItemFields.Target, target.Properties[(byte)ItemFields.Name] },
                { (byte)ItemFields.KillerIsAi, attacker.IsAi }, { (byte)ItemFields.TargetIsAi, target.IsAi }
            }));

            int kills;
            m_teamKills.TryGetValue(attacker.Team, out kills);
            m_teamKills[attacker.Team] = ++kills;
            if (m_matchStartMs >= 0 && kills >= KillsToWin)
                EndMatch();
        }

        /// <summary>
        /// A dead or kicked tank comes back at full health where it entered, in the vehicle chosen for
        /// it.
        /// </summary>
        private void Respawn(Avatar avatar)
        {
            if (avatar == null || (avatar.State != EItemStates.Death && avatar.State != EItemStates.VehicleKick))
                return;

            if (avatar.NextVehicleId > 0)
            {
                SetVehicle(avatar, avatar.NextVehicleId);
                SetEquipment(avatar);
                avatar.NextVehicleId = 0;
                avatar.Revision++;
                SendToAll(new ItemPropertiesChanged { m_itemType = (byte)EItemType.Avatar, m_itemId = avatar.Id, m_newValues = new Dictionary<byte, object>(avatar.Properties), m_revisionId = avatar.Revision });
            }
            else
            {
                SetProperty(avatar, ItemFields.Hp, (int)avatar.Properties[(byte)ItemFields.HpMax]);
            }
            avatar.X = avatar.SpawnX;
            avatar.Z = avatar.SpawnZ;
            avatar.Moving = false;
            SendToAll(new ItemTeleport { m_itemType = (byte)EItemType.Avatar, m_itemId = avatar.Id, m_fTargetX = avatar.X, m_fTargetY = avatar.Y, m_fTargetZ = avatar.Z, m_fRotation = avatar.Rotation });
            ChangeState(avatar, EItemStates.Idle);
        }

        /// <summary>
        /// A dead player's respawn before the count ends, for RespawnPrice of the account's money;
        /// refused when the money is short.
        /// </summary>
        private void EarlyRespawn(Avatar avatar)
        {
            if (avatar == null || (avatar.State != EItemStates.Death && avatar.State != EItemStates.VehicleKick) || avatar.Account == null || avatar.Account.Money < RespawnPrice)
                return;

            avatar.Account.Money -= RespawnPrice;
            avatar.SpentMoney += RespawnPrice;
            avatar.Client.Send(new Sv2Cl_SpentMoney(avatar.SpentMoney, RespawnPrice));
            Respawn(avatar);
        }

        private void ChangeVehicle(Client client, Cl2Sv_TryToChangeVehicle.Request request, Cl2Sv_TryToChangeVehicle.Response response)
        {
            if (client.Avatar != null && StaticDb.Instance.vehicle.ContainsKey(request.m_iVehicleId))
                client.Avatar.NextVehicleId = request.m_iVehicleId;
        }

        /// <summary>
        /// Run: 0 stops the AI tank, 1 lets it drive on.
        /// </summary>
        private void ChangeAiState(Client client, Cl2Sv_ChangeAiState.Request request, Cl2Sv_ChangeAiState.Response response)
        {
            var ai = Find(request.m_itemId);
            if (ai == null || !ai.IsAi || request.m_type != (byte)EChangeAiStateType.Run)
                return;

            ai.Running = request.m_iValue != 0;
            if (!ai.Running)
                SendToOthers(ai, new ItemMoved { m_itemType = (byte)EItemType.Avatar, m_itemId = ai.Id, m_fTargetPosX = ai.X, m_fTargetPosY = ai.Y, m_fTargetPosZ = ai.Z, m_bMove = false });
        }

        /// <summary>
        /// The team with the most kills wins; a draw names no winner (-1). Each player's account
        /// gets its level's end-game reward, twice that for the winners, and xp for the kills.
        /// </summary>
        private void EndMatch()
        {
            int winner = -1, best = -1;
            bool bDraw = false;
            foreach (var pair in m_teamKills)
            {
                if (pair.Value > best)
                {
                    winner = pair.Key;
                    best = pair.Value;
                    bDraw = false;
                }
                else if (pair.Value == best)
                {
                    bDraw = true;
                }
            }
            if (bDraw)
                winner = -1;

            var end = new GameEnd
            {
                m_arAddGolds = new Dictionary<string, int>(), m_arAddMoney = new Dictionary<string, int>(), m_arXp = new Dictionary<string, int>(),
                m_arKills = new Dictionary<string, int>(), m_arDeath = new Dictionary<string, int>(), m_iWinnerTeamId = winner
            };
            foreach (var avatar in m_avatars)
            {
                int kills = (int)avatar.Properties[(byte)ItemFields.Kills];
                end.m_arKills[avatar.Id] = kills;
                end.m_arDeath[avatar.Id] = (int)avatar.Properties[(byte)ItemFields.Deaths];
                int golds = 0, money = 0, xp = 0;
                if (avatar.Account != null)
                {
                    PayEndReward(avatar.Account, avatar.Team == winner ? 2 : 1, out golds, out money);
                    xp = 100 * kills + (avatar.Team == winner ? 100 : 0);
                    avatar.Account.Xp += xp;
                    avatar.Account.EndBattle(xp, ref golds, ref money);
                    avatar.Account.BattleVehicleId = 0;
                }
                end.m_arAddGolds[avatar.Id] = golds;
                end.m_arAddMoney[avatar.Id] = money;
                end.m_arXp[avatar.Id] = xp;
            }
            SendToAll(end);
            m_matchStartMs = -1;
            m_teamKills.Clear();
        }

        /// <summary>
        /// The end-game reward of the account's level, times mult, paid to it.
        /// </summary>
        private static void PayEndReward(Account account, int mult, out int golds, out int money)
        {
            golds = money = 0;
            StaticData.levelup level;
            if (StaticDb.Instance.levelup.TryGetValue(MMO.Client.Unity.Allevik.Rc.Xp2Level(account.Xp), out level))
            {
                golds = level.coins_endgame_reward.Value * mult;
                money = level.money_endgame_reward.Value * mult;
            }
            account.Golds += golds;
            account.Money += money;
        }

        private void SetProperty(Avatar avatar, ItemFields field, object value)
        {
            avatar.Properties[(byte)field] = value;
            avatar.Revision++;
            SendToAll(new ItemPropertiesChanged { m_itemType = (byte)EItemType.Avatar, m_itemId = avatar.Id, m_newValues = new Dictionary<byte, object> { { (byte)field, value } }, m_revisionId = avatar.Revision });
        }

        private void ChangeState(Avatar avatar, EItemStates state)
        {
            var old = avatar.State;
            avatar.State = state;
            SendToAll(new ItemChangeState { m_itemType = (byte)EItemType.Avatar, m_itemId = avatar.Id, m_iNewState = (int)state, m_iOldState = (int)old });
        }

        private void GetProperties(Client client, GetProperties.Request request, GetProperties.Response response)
        {
            var avatar = Find(request.m_itemId);
            response.m_bSuccess = avatar != null;
            if (avatar != null)
                client.Send(new ItemProperties { m_itemType = (byte)EItemType.Avatar, m_itemId = avatar.Id, m_properties = avatar.Properties, m_revisionId = avatar.Revision });
        }

        private void Move(Client client, Move.Request request, Move.Response response)
        {
            var avatar = Own(client, request.m_itemId);
            response.m_bSuccess = avatar != null;
            if (avatar == null)
                return;

            avatar.X = request.m_fTargetPosX;
            avatar.Y = request.m_fTargetPosY;
            avatar.Z = request.m_fTargetPosZ;
            // The client sends its velocity as the control axes, z in y; the tank goes on at it.
            avatar.Moving = request.m_bMove;
            avatar.VelX = request.m_bMove ? request.m_fControllAxisX : 0;
            avatar.VelZ = request.m_bMove ? request.m_fControllAxisY : 0;
            SendMoved(avatar, request.m_fControllAxisX, request.m_fControllAxisY, request.m_bMove);
        }

        private void LookToPoint(Client client, LookToPoint.Request request, LookToPoint.Response response)
        {
            var avatar = Own(client, request.m_itemId);
            response.m_bSuccess = avatar != null;
            if (avatar != null)
                SendToOthers(avatar, new ItemLookToPoint { m_itemType = request.m_itemType, m_itemId = avatar.Id, m_fTargetX = request.m_fTargetPosX, m_fTargetY = request.m_fTargetPosY, m_fTargetZ = request.m_fTargetPosZ });
        }

        public Avatar Find(string id)
        {
            return m_avatars.Find(avatar => avatar.Id == id);
        }

        /// <summary>
        /// The client's own avatar, when the id names it.
        /// </summary>
        private static Avatar Own(Client client, string id)
        {
            return client.Avatar != null && client.Avatar.Id == id ? client.Avatar : null;
        }

        private void SendToOthers(Avatar avatar, Data data)
        {
            foreach (var other in m_avatars)
            {
                if (other != avatar && other.Client != null)
                    other.Client.Send(data);
            }
        }

        private void SendToAll(Data data)
        {
            SendToOthers(null, data);
        }

        private static ItemSubscribed Subscribed(Avatar avatar)
        {
            return new ItemSubscribed
            {
                m_itemType = (byte)EItemType.Avatar, m_itemId = avatar.Id, m_interestAreaId = 0, m_propertiesRevision = avatar.Revision,
                m_positionX = avatar.X, m_positionY = avatar.Y, m_positionZ = avatar.Z, m_rotation = avatar.Rotation,
                m_avatarsItemId = avatar.Id, m_replication = new Dictionary<byte, object>()
            };
        }
    }
}
