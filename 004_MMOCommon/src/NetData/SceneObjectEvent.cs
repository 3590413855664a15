/*
 * Event payload for a scene object: the object id, an event id, and a byte-keyed parameter
 * dictionary.
 */
using System;
using System.Collections.Generic;
using MMO.Common.IoC;

namespace MMO.Common.NetData
{
    public class SceneObjectEvent : Data
    {
        /// <summary>
        /// The default creates a new empty dictionary, so m_params is not null.
        /// </summary>
        public SceneObjectEvent()
            : this(0, 0, new Dictionary<byte, object>())
        { }

        public SceneObjectEvent(int id, int eventId, Dictionary<byte, object> prop)
        {
            m_id = id;
            m_eventId = eventId;
            // Stores the caller's dictionary reference, so later changes to it show through this
            // payload.
            m_params = prop;
        }

        public int m_id;
        public int m_eventId;
        public Dictionary<byte, object> m_params;

        public override EDataType Type
        {
            get { return EDataType.SceneObjectEvent; }
        }
    }
}
