namespace MMO.Common.Operations
{
    /// <summary>
    /// Client asks for the account that its platform player id or its device belongs to, to offer moving to it.
    /// </summary>
    public class Cl2Rc_TryMigrate : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Rc_TryMigrate; } }

        public class Request : OperationData
        {
            public EGamePlatfrom m_platform;
            public string m_playerId;
            public string m_deviceId;
        }

        public class Response : OperationData
        {
            public ExitGames.Client.Photon.Hashtable m_account;
            public int m_attempts;
        }
    }
}
