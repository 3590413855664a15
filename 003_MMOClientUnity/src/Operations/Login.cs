/*
 * SendRequest fills a new Request with the guid, login, password, device id and info, the login
 * source and the PROTOCOL_ID inherited from the shared Login class, then passes the Handler to
 * RequestOperation of the given Rc with true as the last argument. The Handler keeps the same Rc
 * and, in OnStart, acts on the login type of the Response.
 */
using System;
using MMO.Common;
using MMO.Common.Operations;
using MMO.Client.Unity.Allevik;

namespace MMO.Client.Unity.Operations
{
    public class Login : MMO.Common.Operations.Login
    {
        public class Handler : ClBaseOperationHandler<Request, Response>
        {
            private Rc m_rc;

            public Handler(Rc rc) : base(new Request(), new Response())
            {
                m_rc = rc;
            }

            /// <summary>
            /// A successful login fills the account from the response.
            /// </summary>
            public override EOpRet OnStart()
            {
                // Only an eNORMAL login type reaches OnLogin; any other type is skipped, yet
                // OnStart still returns SUCCESS.
                if (Response.m_eLoginType == ELoginType.eNORMAL)
                    m_rc.OnLogin(Response);
                return EOpRet.SUCCESS;
            }
        }

        public static Handler SendRequest(Rc rc, string guid, string login, string password, string deviceId, string deviceInfo, ELoginFrom loginFrom, Action<IOperationHandler, EOpRet> callback)
        {
            var handler = new Handler(rc);
            handler.Request.m_guid = guid;
            handler.Request.m_login = login;
            handler.Request.m_password = password;
            handler.Request.m_deviceId = deviceId;
            handler.Request.m_deviceInfo = deviceInfo;
            handler.Request.m_loginFrom = loginFrom;
            handler.Request.m_protocolId = PROTOCOL_ID;
            rc.RequestOperation(EType.Login, handler, callback, true);
            return handler;
        }
    }
}
