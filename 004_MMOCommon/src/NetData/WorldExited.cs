/*
 * Payload that names the world that was exited. The default name is an empty string.
 */
using System;

namespace MMO.Common.NetData
{
    public class WorldExited : Data
    {
        public WorldExited()
            : this("")
        { }

        public WorldExited(string strWorldName)
        {
            m_strWorldName = strWorldName;
        }

        public string m_strWorldName;

        public override EDataType Type
        {
            get { return EDataType.WorldExited; }
        }
    }
}
