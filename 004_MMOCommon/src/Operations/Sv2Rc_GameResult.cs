/*
 * Declares the Sv2Rc_GameResult operation. The request carries six int-to-int dictionaries and a
 * game token string, and the response is empty.
 */
using System; using System.Collections.Generic;
using System.Security.Cryptography;
namespace MMO.Common.Operations
{ public class Sv2Rc_GameResult : BaseOperation
    { public class Request : OperationData
        { public Dictionary<int, int> m_arAddGolds;
        public Dictionary<int, int> m_arAddMoney; public Dictionary<int, int> m_arAddXp;
        public Dictionary<int, int> m_arKills; public Dictionary<int, int> m_arCoinsHarvest;
        public Dictionary<int, int> m_arResults; public string m_gameToken; }
        public class Response : OperationData
        { }
        public override EType OpType { get { return EType.Sv2Rc_GameResult; } }
    } }
