// Plain stand-in of the game server's world, written for this project: the avatars of the clients
// that entered it, their moves and looks passed on to the others.
using System.Collections.Generic;
using MMO.Common;
using MMO.Common.NetData;
using MMO.Common.Operations;

namespace Server
{
    public class Avatar
    {
        public string Id;
        public Client Client;
        public float X, Y, Z, Rotation;
        public int Revision = 1;
        public Dictionary<byte, object> Properties = new Dictionary<byte, object>();
    }

    public class World
    {
        public const string Name = "Level1";

        private readonly Host m_host;
        private readonly List<Avatar> m_avatars = new List<Avatar>();
        private int m_nextId;

        public World(Host host)
        {
            m_host = host;
            host.Handle<EnterToWorld.Request, EnterToWorld.Response>(EType.EnterToWorld, Enter);
            host.Handle<GetProperties.Request, GetProperties.Response>(EType.GetProperties, GetProperties);
            host.Handle<Move.Request, Move.Response>(EType.Move, Move);
            host.Handle<LookToPoint.Request, LookToPoint.Response>(EType.LookToPoint, LookToPoint);
            host.Handle<ExitWorld.Request, ExitWorld.Response>(EType.ExitWorld, (client, request, response) => Leave(client));
        }

        private void Enter(Client client, EnterToWorld.Request request, EnterToWorld.Response response)
        {
            var avatar = new Avatar { Id = "avatar" + (++m_nextId), Client = client, X = 5 * m_avatars.Count };
            var vehicle = StaticDb.Instance.vehicle[1];
            avatar.Properties[(byte)ItemFields.Name] = "player" + request.m_iAccountId;
            avatar.Properties[(byte)ItemFields.Team] = m_avatars.Count % 2;
            avatar.Properties[(byte)ItemFields.Ai] = false;
            avatar.Properties[(byte)ItemFields.VehicleId] = vehicle.id.Value;
            avatar.Properties[(byte)ItemFields.Hp] = (int)vehicle.hardness.Value;
            avatar.Properties[(byte)ItemFields.HpMax] = (int)vehicle.hardness.Value;
            avatar.Properties[(byte)ItemFields.Weapon] = 1;
            avatar.Properties[(byte)ItemFields.AttackCooldown] = 1000;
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
                other.Client.Send(Subscribed(avatar));
            }
            m_avatars.Add(avatar);
        }

        public void Leave(Client client)
        {
            var avatar = client.Avatar;
            if (avatar == null || !m_avatars.Remove(avatar))
                return;

            client.Avatar = null;
            foreach (var other in m_avatars)
                other.Client.Send(new ItemUnsubscribed { m_itemType = (byte)EItemType.Avatar, m_itemId = avatar.Id });
        }

        public void Update()
        {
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
            SendToOthers(avatar, new ItemMoved
            {
                m_itemType = request.m_itemType, m_itemId = avatar.Id, m_fTargetPosX = avatar.X, m_fTargetPosY = avatar.Y, m_fTargetPosZ = avatar.Z,
                m_fSvVelX = request.m_fControllAxisX, m_fSvVelY = request.m_fControllAxisY, m_bMove = request.m_bMove
            });
        }

        private void LookToPoint(Client client, LookToPoint.Request request, LookToPoint.Response response)
        {
            var avatar = Own(client, request.m_itemId);
            response.m_bSuccess = avatar != null;
            if (avatar != null)
                SendToOthers(avatar, new ItemLookToPoint { m_itemType = request.m_itemType, m_itemId = avatar.Id, m_fTargetX = request.m_fTargetPosX, m_fTargetY = request.m_fTargetPosY, m_fTargetZ = request.m_fTargetPosZ });
        }

        private Avatar Find(string id)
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
                if (other != avatar)
                    other.Client.Send(data);
            }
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
