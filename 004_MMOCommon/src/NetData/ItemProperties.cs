using System.Collections.Generic;

namespace MMO.Common.NetData
{
    /// <summary>
    /// All the properties of an item, keyed by ItemFields, at a revision.
    /// </summary>
    public class ItemProperties : Data
    {
        public byte m_itemType;
        public string m_itemId;
        public Dictionary<byte, object> m_properties;
        public int m_revisionId;

        public override EDataType Type
        {
            get { return EDataType.Properties; }
        }
    }
}
