/*
 * A non-local item (IsMine is always false) that reads kill and death counts from its properties.
 * It returns 0 when a key is absent, and a present value must be a boxed int.
 */
using MMO.Common;
using StaticData;

namespace MMO.Client.Unity.Items
{
	public class AvatarItem : Item
	{
		public override bool IsMine
		{
			get
			{
				return false;
			}
		}

		public int KillsStats
		{
			get
			{
				object value;
				if (Property.TryGetValue((byte)EPropertiesKey.KillsStats, out value))
					return (int) value;
				
				return 0;
			}
		}

		public int DeathStats
		{
			get
			{
				object value;
				if (Property.TryGetValue((byte)EPropertiesKey.DeathStats, out value))
					return (int)value;

				return 0;
			}
		}

		public AvatarItem(string id, EItemType type, NetGame game)
			: base(id, type, game)
		{
		}
	}
}
