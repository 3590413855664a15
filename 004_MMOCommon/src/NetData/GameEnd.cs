using System.Collections.Generic;

namespace MMO.Common.NetData
{
    /// <summary>
    /// The battle is over: per avatar item id the rewards and scores, and the winning team.
    /// </summary>
    public class GameEnd : Data
    {
        public Dictionary<string, int> m_arAddGolds;
        public Dictionary<string, int> m_arAddMoney;
        public Dictionary<string, int> m_arXp;
        public Dictionary<string, int> m_arKills;
        public Dictionary<string, int> m_arDeath;
        public int m_iWinnerTeamId;

        public override EDataType Type
        {
            get { return EDataType.GameEnd; }
        }
    }
}
