/*
 * Asks to change a slot. SendRequest sends the set type, the id, the slot number and the item id.
 * OnStart hands Rc.OnChangeSlotResponse the requested item id and slot together with the Response,
 * then returns SUCCESS.
 */
using System;
using MMO.Common;
using MMO.Common.Operations;
using MMO.Client.Unity.Allevik;

namespace MMO.Client.Unity.Operations
{
    public class Cl2Rc_TryToChangeSlot : MMO.Common.Operations.Cl2Rc_TryToChangeSlot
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
                // The item id and the slot are taken from the Request. For example, after
                // SendRequest(rc, t, 5, 2, -1, cb), OnChangeSlotResponse gets -1 and 2 whatever
                // the Response says.
                m_rc.OnChangeSlotResponse(Request.m_itemId, Request.m_slot, Response);
                return EOpRet.SUCCESS;
            }
        }

        /// <summary>
        /// The slot is numbered from 1; an item id of -1 names a vehicle slot of the account.
        /// </summary>
        public static Handler SendRequest(Rc rc, string strSetType, int iId, int iSlot, int iItemId, Action<IOperationHandler, EOpRet> callback)
        {
            var handler = new Handler(rc);
            handler.Request.m_setType = strSetType;
            handler.Request.m_id = iId;
            handler.Request.m_slot = iSlot;
            handler.Request.m_itemId = iItemId;
            rc.RequestOperation(EType.Cl2Rc_TryToChangeSlot, handler, callback);
            return handler;
        }
    }
}
