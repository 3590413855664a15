/*
 * Replication payload for a scene object: its id plus two byte-keyed dictionaries held in
 * m_properties and m_compaund.
 */
using System;
using System.Collections.Generic;
using MMO.Common.IoC;

namespace MMO.Common.NetData
{
    public class SceneObjectReplication : Data
    {
        /// <summary>
        /// Each default instance gets two separate new empty dictionaries, so neither field starts
        /// null.
        /// </summary>
        public SceneObjectReplication()
            : this(0, new Dictionary<byte, object>(), new Dictionary<byte, object>())
        { }

        public SceneObjectReplication(int id, Dictionary<byte, object> prop,
            Dictionary<byte, object> comp)
        {
            m_id = id;
            // Both dictionaries are kept by reference, so the caller's later edits change what
            // this payload holds.
            m_properties = prop;
            m_compaund = comp;
        }

        public int m_id;
        public Dictionary<byte, object> m_properties;
        public Dictionary<byte, object> m_compaund;

        public override EDataType Type
        {
            get { return EDataType.SceneObjectReplication; }
        }
    }
}
