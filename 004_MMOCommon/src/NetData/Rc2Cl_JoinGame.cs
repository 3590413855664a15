/*
 * Payload that tells a client where to join a game: a host string, a token and a level name.
 */
namespace MMO.Common.NetData
{
    public class Rc2Cl_JoinGame : Data
    {
        public string m_host;
        public string m_token;
        public string m_levelName;

        /// <summary>
        /// Chains to the full constructor, so all three strings default to empty rather than null.
        /// </summary>
        public Rc2Cl_JoinGame() : this("", "", "")
        { }
        public Rc2Cl_JoinGame(string host, string token, string levelname)
        {
            m_host = host;
            m_token = token;
            m_levelName = levelname;
        }

        public override EDataType Type
        {
            get
            {
                return EDataType.Rc2Cl_JoinGame;
            }
        }
    }
}
