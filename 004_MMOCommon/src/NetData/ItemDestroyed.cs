using System.Collections.Generic;

namespace MMO.Common.NetData
{
    /// <summary>
    /// An item is gone from the world.
    /// </summary>
    public class ItemDestroyed : Data
    {
        public byte m_itemType;
        public string m_itemId;

        public override EDataType Type
        {
            get { return EDataType.ItemDestroyed; }
        }
    }
}
