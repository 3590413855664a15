using System.Collections.Generic;

namespace MMO.Common.NetData
{
    /// <summary>
    /// An interactor (a bonus effect) starts on the items in m_objects (item id to the item's data).
    /// </summary>
    public class CreateInteractor : Data
    {
        public Dictionary<string, object> m_objects;
        public int m_interactorId;
        public int m_instanceId;

        public override EDataType Type
        {
            get { return EDataType.CreateInteractor; }
        }
    }
}
