/*
 * Network data for a state change: the item's id and byte type plus the new and old state as ints,
 * tagged EDataType.ChangeState.
 */
using System.Collections.Generic;

namespace MMO.Common.NetData
{
    /// <summary>
    /// An item's state (EItemStates) changed.
    /// </summary>
    public class ItemChangeState : Data
    {
        public byte m_itemType;
        public string m_itemId;
        public int m_iNewState;
        public int m_iOldState;

        public override EDataType Type
        {
            get { return EDataType.ChangeState; }
        }
    }
}
