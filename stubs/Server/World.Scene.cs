// Plain stand-in of the game server's level objects, written for this project. The level holds two
// bases (Destroyable: red is team 1's, blue team 2's) whose hp the other team's shots lower, and a
// bonus generator that gives its bonus (the shield) to the tank that drives into it and fills again
// after its cooldown; their ids and places are the level's (examples/Start/Battle.cs). Repair kits
// (drop items) lie on the level and where a tank dies, and heal the tank that picks them up; the
// repair kit equipment (its weapon "repair") heals the tank that uses it. The shield and the repair
// are interactors on the tank for a while; while the shield lasts the tank takes no damage.
using System;
using System.Collections.Generic;
using System.Linq;
using MMO.Common;
using MMO.Common.NetData;
using MMO.Common.Operations;

namespace Server
{
    public class SceneObject
    {
        public int Id;
        public float X, Z, Radius;
        public Dictionary<byte, object> Properties = new Dictionary<byte, object>();
        /// <summary>
        /// A generator only: when its bonus comes back.
        /// </summary>
        public long ReadyMs;
    }

    public class DropItem
    {
        public string Id;
        public float X, Z;
        public int Count;
    }

    public class Interactor
    {
        public int InstanceId;
        public int InteractorId;
        public Avatar Avatar;
        public long EndMs;
    }

    public partial class World
    {
        public const int RedBaseId = 2;
        public const int BlueBaseId = 3;
        public const int GeneratorId = 4;
        public const int BaseHp = 200;
        public const float BaseRadius = 3;
        public const int ShieldInteractorId = 1;
        public const int RepairInteractorId = 2;
        public const int RepairCount = 30;

        public long InteractorMs = 5000;
        public long BonusCooldownMs = 15000;

        private readonly List<SceneObject> m_sceneObjects = new List<SceneObject>();
        private readonly List<DropItem> m_drops = new List<DropItem>();
        private readonly List<Interactor> m_interactors = new List<Interactor>();
        private int m_nextInstanceId;

        private void HandleScene()
        {
            m_host.Handle<TryPickUp.Request, TryPickUp.Response>(EType.TryPickUp, TryPickUp);
            ResetScene();
        }

        /// <summary>
        /// A new match: the bases whole, the bonus in its generator, one repair kit ahead of the
        /// first spawn.
        /// </summary>
        private void ResetScene()
        {
            m_sceneObjects.Clear();
            m_drops.Clear();
            m_interactors.Clear();
            // Team 1's base behind the first spawn, within a shot's range of the AI tank's run.
            m_sceneObjects.Add(Base(RedBaseId, 1, 20, -5));
            m_sceneObjects.Add(Base(BlueBaseId, 2, 0, 25));
            var generator = new SceneObject { Id = GeneratorId, X = -8, Radius = 1 };
            generator.Properties[(byte)ItemFields.BonusId] = ShieldInteractorId;
            generator.Properties[(byte)ItemFields.HaveBonus] = true;
            generator.Properties[(byte)ItemFields.BonusCooldown] = BonusCooldownMs / 1000.0f;
            generator.Properties[(byte)ItemFields.Radius] = generator.Radius;
            m_sceneObjects.Add(generator);
            AddDrop(0, 8);
        }

        private static SceneObject Base(int id, int team, float x, float z)
        {
            var bas = new SceneObject { Id = id, X = x, Z = z, Radius = BaseRadius };
            bas.Properties[(byte)ItemFields.Hp] = BaseHp;
            bas.Properties[(byte)ItemFields.HpMax] = BaseHp;
            bas.Properties[(byte)ItemFields.Team] = team;
            bas.Properties[(byte)ItemFields.IsDead] = false;
            return bas;
        }

        /// <summary>
        /// What a client entering the world is told of the level: its objects' properties at once,
        /// the drops lying about and the interactors at work.
        /// </summary>
        private void SendScene(Client client)
        {
            client.Send(new SceneObjectReplication(-1, new Dictionary<byte, object>(),
                m_sceneObjects.ToDictionary(o => (byte)o.Id, o => (object)new Dictionary<byte, object>(o.Properties))));
            foreach (var drop in m_drops)
                client.Send(Subscribed(drop));
            foreach (var interactor in m_interactors)
                client.Send(Created(interactor));
        }

        /// <summary>
        /// Ends the interactors whose time is up and fills the generators whose cooldown is over.
        /// </summary>
        private void UpdateScene(long now)
        {
            foreach (var interactor in m_interactors.FindAll(i => now >= i.EndMs))
            {
                m_interactors.Remove(interactor);
                SendToAll(new DestroyInteractor { m_arItemsId = new[] { interactor.Avatar.Id }, m_instanceId = interactor.InstanceId });
            }
            foreach (var generator in m_sceneObjects.FindAll(o => o.Properties.ContainsKey((byte)ItemFields.HaveBonus)))
            {
                if (!(bool)generator.Properties[(byte)ItemFields.HaveBonus] && now >= generator.ReadyMs)
                    Replicate(generator, ItemFields.HaveBonus, true);
            }
        }

        private void Replicate(SceneObject obj, ItemFields field, object value)
        {
            obj.Properties[(byte)field] = value;
            SendToAll(new SceneObjectReplication(obj.Id, new Dictionary<byte, object> { { (byte)field, value } }, new Dictionary<byte, object>()));
        }

        /// <summary>
        /// A shot that meets a living base of the other team before range (the distance to the
        /// tank it would hit) lowers the base's hp; at 0 the base dies (its event 0).
        /// </summary>
        private bool HitBase(Avatar attacker, float x, float z, float dirX, float dirZ, float range, int power)
        {
            SceneObject target = null;
            foreach (var bas in m_sceneObjects.Where(o => o.Properties.ContainsKey((byte)ItemFields.IsDead)))
            {
                if ((int)bas.Properties[(byte)ItemFields.Team] == attacker.Team || (bool)bas.Properties[(byte)ItemFields.IsDead])
                    continue;
                float vx = bas.X - x, vz = bas.Z - z;
                float along = vx * dirX + vz * dirZ;
                if (along > 0 && along < range && Math.Abs(vx * dirZ - vz * dirX) < bas.Radius)
                {
                    range = along;
                    target = bas;
                }
            }
            if (target == null)
                return false;

            int hp = Math.Max(0, (int)target.Properties[(byte)ItemFields.Hp] - power);
            Replicate(target, ItemFields.Hp, hp);
            Console.WriteLine("base " + target.Id + " (team " + target.Properties[(byte)ItemFields.Team] + ") hp " + hp);
            if (hp == 0)
            {
                Replicate(target, ItemFields.IsDead, true);
                SendToAll(new SceneObjectEvent(target.Id, 0, new Dictionary<byte, object>()));
            }
            return true;
        }

        /// <summary>
        /// The repair weapon (of the repair kit equipment) heals the tank that fires it, which shows
        /// the repair for a while.
        /// </summary>
        private bool Interact(Avatar attacker, StaticData.weapon weapon)
        {
            if (weapon.name.Value != "repair")
                return false;
            AddInteractor(attacker, RepairInteractorId);
            Heal(attacker, RepairCount);
            return true;
        }

        private void Heal(Avatar avatar, int hp)
        {
            SetProperty(avatar, ItemFields.Hp, Math.Min((int)avatar.Properties[(byte)ItemFields.HpMax], (int)avatar.Properties[(byte)ItemFields.Hp] + hp));
        }

        private void AddInteractor(Avatar avatar, int interactorId)
        {
            var interactor = new Interactor { InstanceId = ++m_nextInstanceId, InteractorId = interactorId, Avatar = avatar, EndMs = Now + InteractorMs };
            m_interactors.Add(interactor);
            SendToAll(Created(interactor));
        }

        public SceneObject FindObject(int id)
        {
            return m_sceneObjects.Find(o => o.Id == id);
        }

        private bool Shielded(Avatar avatar)
        {
            return m_interactors.Exists(i => i.Avatar == avatar && i.InteractorId == ShieldInteractorId);
        }

        private static CreateInteractor Created(Interactor interactor)
        {
            return new CreateInteractor
            {
                m_objects = new Dictionary<string, object> { { interactor.Avatar.Id, interactor.Avatar.Properties[(byte)ItemFields.Name] } },
                m_interactorId = interactor.InteractorId, m_instanceId = interactor.InstanceId
            };
        }

        private void AddDrop(float x, float z)
        {
            var drop = new DropItem { Id = "drop" + (++m_nextId), X = x, Z = z, Count = RepairCount };
            m_drops.Add(drop);
            SendToAll(Subscribed(drop));
        }

        private static ItemSubscribed Subscribed(DropItem drop)
        {
            return new ItemSubscribed
            {
                m_itemType = (byte)EItemType.Drop, m_itemId = drop.Id, m_propertiesRevision = 1, m_positionX = drop.X, m_positionZ = drop.Z, m_avatarsItemId = drop.Id,
                m_replication = new Dictionary<byte, object> { { (byte)ParameterKey.DropType, (byte)0 }, { (byte)ParameterKey.DropCount, drop.Count } }
            };
        }

        /// <summary>
        /// A tank takes a drop (by its id: a repair kit, which heals it by its count) or the bonus
        /// of a generator (by the scene object's id), which then waits its cooldown.
        /// </summary>
        private void TryPickUp(Client client, TryPickUp.Request request, TryPickUp.Response response)
        {
            var picker = request.m_isAi ? Find(request.m_itemId) : Own(client, request.m_itemId);
            if (picker == null || picker.State != EItemStates.Idle)
                return;

            if (request.m_iSceneObjectId != 0)
            {
                var generator = m_sceneObjects.Find(o => o.Id == request.m_iSceneObjectId && o.Properties.ContainsKey((byte)ItemFields.HaveBonus));
                if (generator == null || !(bool)generator.Properties[(byte)ItemFields.HaveBonus])
                    return;
                generator.ReadyMs = Now + BonusCooldownMs;
                Replicate(generator, ItemFields.HaveBonus, false);
                AddInteractor(picker, (int)generator.Properties[(byte)ItemFields.BonusId]);
            }
            else
            {
                var drop = m_drops.Find(d => d.Id == request.m_pickupItemId);
                if (drop == null)
                    return;
                m_drops.Remove(drop);
                SendToAll(new ItemDestroyed { m_itemType = (byte)EItemType.Drop, m_itemId = drop.Id });
                Heal(picker, drop.Count);
            }
            response.m_bSuccess = true;
        }
    }
}
