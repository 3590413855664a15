using System.Collections.Generic;

namespace MMO.Common.NetData
{
    /// <summary>
    /// The properties of an item that changed, keyed by ItemFields, at a revision.
    /// </summary>
    public class ItemPropertiesChanged : Data
    {
        public byte m_itemType;
        public string m_itemId;
        public Dictionary<byte, object> m_newValues;
        public int m_revisionId;

        public override EDataType Type
        {
            get { return EDataType.PropertiesChanged; }
        }
    }
}
