/*
 * Tries to buy a slot. Both overloads end in one Handler that carries the set type, set id and
 * item id. OnStart hands Rc.OnBuySlotResponse the requested item id and the Response, unchecked,
 * and returns SUCCESS.
 */
using System;
using MMO.Common;
using MMO.Common.Operations;
using MMO.Client.Unity.Allevik;

namespace MMO.Client.Unity.Operations
{
    public class Cl2Rc_TryToBuySlot : MMO.Common.Operations.Cl2Rc_TryToBuySlot
    {
        public class Handler : ClBaseOperationHandler<Request, Response>
        {
            private Rc m_rc;

            public Handler(Rc rc) : base(new Request(), new Response())
            {
                m_rc = rc;
            }

            public override EOpRet OnStart()
            {
                m_rc.OnBuySlotResponse(Request.m_itemId, Response);
                return EOpRet.SUCCESS;
            }
        }

        /// <summary>
        /// A vehicle slot of the account.
        /// </summary>
        public static Handler SendRequest(Rc rc, string strSetType, Action<IOperationHandler, EOpRet> callback)
        {
            // The short form forwards -1 for both the set id and the item id. So SendRequest(rc,
            // t, cb) equals SendRequest(rc, t, -1, -1, cb), and OnBuySlotResponse then receives -1
            // as the item id.
            return SendRequest(rc, strSetType, -1, -1, callback);
        }

        /// <summary>
        /// An equipment slot of the vehicle item.
        /// </summary>
        public static Handler SendRequest(Rc rc, string strSetType, int iSetId, int iItemId, Action<IOperationHandler, EOpRet> callback)
        {
            // All the ids are copied into the Request unchanged, and the callback has no default.
            var handler = new Handler(rc);
            handler.Request.m_setType = strSetType;
            handler.Request.m_setId = iSetId;
            handler.Request.m_itemId = iItemId;
            rc.RequestOperation(EType.Cl2Rc_TryToBuySlot, handler, callback);
            return handler;
        }
    }
}
