using System.Collections.Generic;
using MMO.Common;

namespace MMO.Client.Unity.Items
{
    /// <summary>
    /// A shot in flight, fired by the avatar whose item id it carries.
    /// </summary>
    public class Bullet : Item
    {
        public Bullet(string id, EItemType type, NetGame game, string avatarsItemId, Dictionary<byte, object> replication)
            : base(id, type, game)
        {
        }
    }
}
