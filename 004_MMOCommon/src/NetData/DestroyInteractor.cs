using System.Collections.Generic;

namespace MMO.Common.NetData
{
    /// <summary>
    /// An interactor instance ends on the given items.
    /// </summary>
    public class DestroyInteractor : Data
    {
        public string[] m_arItemsId;
        public int m_instanceId;

        public override EDataType Type
        {
            get { return EDataType.DestroyInteractor; }
        }
    }
}
