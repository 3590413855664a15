/*
 * World creation payload carrying a level name, a token and an untyped Hashtable of settings.
 */
using System;
using System.Collections;

namespace MMO.Common.NetData
{
    public class Rc2Sv_CreateWorld : Data
    {
        /// <summary>
        /// The default leaves m_settings null while both strings are empty, so the settings field
        /// has no table until one is assigned.
        /// </summary>
        public Rc2Sv_CreateWorld()
            : this("", "", null)
        {
        }

        public Rc2Sv_CreateWorld(string strLevelName, string strToken,
            Hashtable settings)
        {
            m_levelName = strLevelName;
            m_token = strToken;
            m_settings = settings;
        }

        public string m_levelName;
        public string m_token;
        public Hashtable m_settings;

        public override EDataType Type
        {
            get { return EDataType.Rc2Sv_CreateWorld; }
        }
    }
}
