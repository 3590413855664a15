/*
 * Tries to buy a good by id. SendRequest sends the id, and on a successful Response, OnStart
 * copies the reported coins to Rc.Golds, the money to Rc.Money and the VIP seconds to
 * Rc.VipExpires.
 */
using System;
using MMO.Common;
using MMO.Common.Operations;
using MMO.Client.Unity.Allevik;

namespace MMO.Client.Unity.Operations
{
    public class Cl2Rc_TryToBuyGood : MMO.Common.Operations.Cl2Rc_TryToBuyGood
    {
        public class Handler : ClBaseOperationHandler<Request, Response>
        {
            private Rc m_rc;

            public Handler(Rc rc) : base(new Request(), new Response())
            {
                m_rc = rc;
            }

            /// <summary>
            /// A bought good leaves the balances and the VIP time that the server reports.
            /// </summary>
            public override EOpRet OnStart()
            {
                if (Response.m_success)
                {
                    m_rc.Golds = Response.m_coins;
                    m_rc.Money = Response.m_money;
                    // VipExpires is measured from the client's UTC clock at the moment OnStart
                    // runs. For example, 3600 seconds set the expiry one hour from then, and 0
                    // sets it to that very moment. A failed Response changes none of the three.
                    m_rc.VipExpires = DateTime.UtcNow.AddSeconds(Response.m_vipSeconds);
                }
                return EOpRet.SUCCESS;
            }
        }

        public static Handler SendRequest(Rc rc, int goodId, Action<IOperationHandler, EOpRet> callback)
        {
            var handler = new Handler(rc);
            handler.Request.m_goodId = goodId;
            rc.RequestOperation(EType.Cl2Rc_TryToBuyGood, handler, callback, true);
            return handler;
        }
    }
}
