using System.Collections.Generic;

namespace MMO.Common.Operations
{
    /// <summary>
    /// Client asks for the values of the lobby server's named settings.
    /// </summary>
    public class Cl2Rc_GetServerVariables : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Rc_GetServerVariables; } }

        public class Request : OperationData
        {
            public string[] m_names;
        }

        public class Response : OperationData
        {
            public Dictionary<string, object> m_variables;
        }
    }
}
