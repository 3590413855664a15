using System.Collections.Generic;

namespace MMO.Common.NetData
{
    /// <summary>
    /// An item came into one of the client's interest areas, with where it stands.
    /// </summary>
    public class ItemSubscribed : Data
    {
        public byte m_itemType;
        public string m_itemId;
        public byte m_interestAreaId;
        public int m_propertiesRevision;
        public float m_positionX;
        public float m_positionY;
        public float m_positionZ;
        public float m_rotation;
        public string m_avatarsItemId;
        public Dictionary<byte, object> m_replication;

        public override EDataType Type
        {
            get { return EDataType.ItemSubscribed; }
        }
    }
}
