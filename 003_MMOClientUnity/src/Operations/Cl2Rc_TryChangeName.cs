/*
 * Tries to rename the account. SendRequest sends the wanted name. When the Response's error code
 * is 0, OnStart writes the reported money to Rc.Money and then calls Rc.OnChangeName with the name
 * from the Request.
 */
using System;
using MMO.Common;
using MMO.Common.Operations;
using MMO.Client.Unity.Allevik;

namespace MMO.Client.Unity.Operations
{
    public class Cl2Rc_TryChangeName : MMO.Common.Operations.Cl2Rc_TryChangeName
    {
        public class Handler : ClBaseOperationHandler<Request, Response>
        {
            private Rc m_rc;

            public Handler(Rc rc) : base(new Request(), new Response())
            {
                m_rc = rc;
            }

            /// <summary>
            /// An accepted name becomes the account's name, and a paid change has taken its price.
            /// </summary>
            public override EOpRet OnStart()
            {
                // Any nonzero error code leaves both the money and the name untouched. The name is
                // taken from the Request because the only Response fields read here are the code
                // and the money. SUCCESS is returned in both cases.
                if (Response.m_iErrorCode == 0)
                {
                    m_rc.Money = Response.m_iMoney;
                    m_rc.OnChangeName(Request.m_name);
                }
                return EOpRet.SUCCESS;
            }
        }

        public static Handler SendRequest(Rc rc, string strName, Action<IOperationHandler, EOpRet> callback = null)
        {
            var handler = new Handler(rc);
            handler.Request.m_name = strName;
            rc.RequestOperation(EType.Cl2Rc_TryChangeName, handler, callback, true);
            return handler;
        }
    }
}
