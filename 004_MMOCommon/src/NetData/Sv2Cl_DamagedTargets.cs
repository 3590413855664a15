/*
 * Payload that lists the damaged targets as strings, together with a single integer damage amount.
 */
using System;
using System.Diagnostics.SymbolStore;
using MMO.Common.Operations;

namespace MMO.Common.NetData
{
    public class Sv2Cl_DamagedTargets : Data
    {
        /// <summary>
        /// The default uses an empty array rather than null, with damage 0.
        /// </summary>
        public Sv2Cl_DamagedTargets() : this(new string[0], 0)
        {}
        public Sv2Cl_DamagedTargets(string[] targets, int damage)
        {
            m_targets = targets;
            m_damage = damage;
        }

        public string[] m_targets;
        public int m_damage;
        public override EDataType Type => EDataType.Sv2Cl_DamagedTargets;
	}
}
