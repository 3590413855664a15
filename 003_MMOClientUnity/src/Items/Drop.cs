/*
 * A foreign Drop item that reads its drop type and count from the replication data. A missing key
 * or a wrongly boxed value throws.
 */
using System.Collections.Generic;

namespace MMO.Client.Unity.Items
{
	public class Drop : ForeignItem
	{
		public readonly byte m_dropType;
		public readonly int m_dropCount;

		public Drop(string id, NetGame game, string strAvatarItemId, Dictionary<byte, object> replication)
			: base(id, Common.EItemType.Drop, game, strAvatarItemId, replication)
		{
			m_dropType  = (byte)replication[(byte)Common.ParameterKey.DropType];
			m_dropCount = (int)replication[(byte)Common.ParameterKey.DropCount];
		}
	}
}
