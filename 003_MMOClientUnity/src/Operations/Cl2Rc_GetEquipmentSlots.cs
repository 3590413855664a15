/*
 * Fetches the equipment slots of an item. SendRequest sends the item id and the equipment set id.
 * On a successful Response, OnStart gives Rc.OnEquipmentSlots the slot types and slot counts for
 * that item.
 */
using System;
using MMO.Common;
using MMO.Common.Operations;
using MMO.Client.Unity.Allevik;

namespace MMO.Client.Unity.Operations
{
    public class Cl2Rc_GetEquipmentSlots : MMO.Common.Operations.Cl2Rc_GetEquipmentSlots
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
                // The item id comes from the Request, not the Response, so the slots go to the
                // item that was asked for. When m_success is false nothing is passed on, and
                // SUCCESS is still returned.
                if (Response.m_success)
                    m_rc.OnEquipmentSlots(Request.m_itemId, Response.m_slotTypes, Response.m_slotCounts);
                return EOpRet.SUCCESS;
            }
        }

        public static Handler SendRequest(Rc rc, int iItemId, int iEquipmentSetId, Action<IOperationHandler, EOpRet> callback)
        {
            var handler = new Handler(rc);
            handler.Request.m_itemId = iItemId;
            handler.Request.m_equipmentSetId = iEquipmentSetId;
            rc.RequestOperation(EType.Cl2Rc_GetEquipmentSlots, handler, callback);
            return handler;
        }
    }
}
