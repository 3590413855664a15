/*
 * Group invitation payload holding the requesting account's id and name. The default is id 0 with
 * an empty name.
 */
using System;

namespace MMO.Common.NetData
{
    public class Rc2Cl_GroupRequest : Data
    {
        public Rc2Cl_GroupRequest()
            : this(0, "")
        { }
        public Rc2Cl_GroupRequest(int accId, string strName)
        {
            m_accId = accId;
            m_name = strName;
        }
        public int m_accId;
        public string m_name;
        public override EDataType Type { get => EDataType.Rc2Cl_GroupRequest; }
	}
}
