using System;
using MMO.Common;
using MMO.Common.Operations;
using MMO.Client.Unity.Allevik;

namespace MMO.Client.Unity.Operations
{
    public class Cl2Sv_BuyGolds : MMO.Common.Operations.Cl2Sv_BuyGolds
    {
        public class Handler : ClBaseOperationHandler<Request, Response>
        {
            private Rc m_rc;

            public Handler(Rc rc) : base(new Request(), new Response())
            {
                m_rc = rc;
            }

            /// <summary>
            /// A purchase leaves the balances that the server reports.
            /// </summary>
            public override EOpRet OnStart()
            {
                if (Response.m_bSuccess)
                {
                    m_rc.Golds = Response.m_golds;
                    m_rc.Money = Response.m_money;
                }
                return EOpRet.SUCCESS;
            }
        }

        /// <summary>
        /// Golds are bought with money; money comes from a store purchase, named by its order id
        /// and signature (or purchase token).
        /// </summary>
        public static Handler SendRequest(Rc rc, int golds, int money, string orderId, string signature, Action<IOperationHandler, EOpRet> callback)
        {
            var handler = new Handler(rc);
            handler.Request.m_golds = golds;
            handler.Request.m_money = money;
            handler.Request.m_orderId = orderId;
            handler.Request.m_signature = signature;
            rc.RequestOperation(EType.Cl2Sv_BuyGolds, handler, callback, true);
            return handler;
        }
    }
}
