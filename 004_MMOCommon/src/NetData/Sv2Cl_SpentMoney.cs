/*
 * Spending payload holding a running total and the amount spent this time.
 */
using System;
using MMO.Common.Operations;

namespace MMO.Common.NetData
{
    public class Sv2Cl_SpentMoney : Data
    {
        public Sv2Cl_SpentMoney() : this(0)
        { }
        /// <summary>
        /// The current amount defaults to 1, so new Sv2Cl_SpentMoney() gives total 0 and current 1.
        /// </summary>
        public Sv2Cl_SpentMoney(int totalSpentMoney, int currentSpentMoney=1)
        {
            m_totalSpentMoney = totalSpentMoney;
            m_currentSpentMoney = currentSpentMoney;
        }
        public int m_totalSpentMoney;
        public int m_currentSpentMoney;
        public override EDataType Type => EDataType.Sv2Cl_SpentMoney;
	}
}
