using System.Collections.Generic;

namespace MMO.Common.NetData
{
    /// <summary>
    /// An item left one of the client's interest areas.
    /// </summary>
    public class ItemUnsubscribed : Data
    {
        public byte m_itemType;
        public string m_itemId;
        public byte m_interestAreaId;

        public override EDataType Type
        {
            get { return EDataType.ItemUnsubscribed; }
        }
    }
}
