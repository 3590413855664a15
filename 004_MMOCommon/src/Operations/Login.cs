namespace MMO.Common.Operations
{
    /// <summary>
    /// Client logs in to the lobby server: by the account's guid, by login and password hash, or else by its device.
    /// </summary>
    public class Login : BaseOperation
    {
        /// <summary>
        /// The protocol version that the client speaks; the server refuses another.
        /// </summary>
        public const string PROTOCOL_ID = "10";

        public enum ELoginFrom : byte
        {
            Android
        }

        public override EType OpType { get { return EType.Login; } }

        public class Request : OperationData
        {
            public string m_guid;
            public string m_login;
            public string m_password;
            public string m_deviceId;
            public string m_deviceInfo;
            public ELoginFrom m_loginFrom;
            public string m_protocolId;
        }

        public class Response : OperationData
        {
            public ELoginType m_eLoginType;
            public int m_accountId;
            public int m_accountType;
            public string m_token;
            public string m_guid;
            public string m_name;
            public int m_xp;
            public int m_golds;
            public int m_money;
            public int m_vipSeconds;
        }
    }
}
