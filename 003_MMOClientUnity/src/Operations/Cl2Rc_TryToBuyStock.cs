/*
 * Buys a stock offer by id. SendRequest sends the id. On success, OnStart writes the reported
 * money and xp to the Rc and then sends Cl2Rc_TryToRefreshItems.
 */
using System;
using MMO.Common;
using MMO.Common.Operations;
using MMO.Client.Unity.Allevik;

namespace MMO.Client.Unity.Operations
{
    public class Cl2Rc_TryToBuyStock : MMO.Common.Operations.Cl2Rc_TryToBuyStock
    {
        public class Handler : ClBaseOperationHandler<Request, Response>
        {
            private Rc m_rc;

            public Handler(Rc rc) : base(new Request(), new Response())
            {
                m_rc = rc;
            }

            /// <summary>
            /// A bought offer leaves the money and xp that the server reports; its vehicle comes
            /// with the next refresh of the items.
            /// </summary>
            public override EOpRet OnStart()
            {
                if (Response.m_success)
                {
                    m_rc.Money = Response.m_money;
                    m_rc.Xp = Response.m_xp;
                    // The refresh goes out with a null callback, so nothing here waits for it or
                    // sees its result. It is sent only after Money and Xp are set, and a failed
                    // purchase sends no refresh at all.
                    Cl2Rc_TryToRefreshItems.SendRequest(m_rc, null);
                }
                return EOpRet.SUCCESS;
            }
        }

        public static Handler SendRequest(Rc rc, int stockId, Action<IOperationHandler, EOpRet> callback)
        {
            var handler = new Handler(rc);
            handler.Request.m_stockId = stockId;
            rc.RequestOperation(EType.Cl2Rc_TryToBuyStock, handler, callback, true);
            return handler;
        }
    }
}
