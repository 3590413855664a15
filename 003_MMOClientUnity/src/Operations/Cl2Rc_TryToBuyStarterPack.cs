/*
 * Sends a starter pack id with a transaction id and a purchase token. When m_bSuccess is set,
 * OnStart passes the reported golds and money to Rc.OnStarterPackBought.
 */
using System;
using MMO.Common;
using MMO.Common.Operations;
using MMO.Client.Unity.Allevik;

namespace MMO.Client.Unity.Operations
{
    public class Cl2Rc_TryToBuyStarterPack : MMO.Common.Operations.Cl2Rc_TryToBuyStarterPack
    {
        public class Handler : ClBaseOperationHandler<Request, Response>
        {
            private Rc m_rc;

            public Handler(Rc rc) : base(new Request(), new Response())
            {
                m_rc = rc;
            }

            /// <summary>
            /// A granted pack leaves the balances that the server reports and tells the listeners.
            /// </summary>
            public override EOpRet OnStart()
            {
                // A failed Response leaves the Rc untouched and still returns SUCCESS, so only the
                // callback or the returned handler can tell the outcome.
                if (Response.m_bSuccess)
                    m_rc.OnStarterPackBought(Response.m_golds, Response.m_money);
                return EOpRet.SUCCESS;
            }
        }

        /// <summary>
        /// The transaction id and the token go out as given; nothing in this file checks them.
        /// </summary>
        public static Handler SendRequest(Rc rc, int starterPackId, string transactionId, string purchaseToken, Action<IOperationHandler, EOpRet> callback)
        {
            var handler = new Handler(rc);
            handler.Request.m_starterPackId = starterPackId;
            handler.Request.m_transactionId = transactionId;
            handler.Request.m_purchaseToken = purchaseToken;
            rc.RequestOperation(EType.Cl2Rc_TryToBuyStarterPack, handler, callback, true);
            return handler;
        }
    }
}
