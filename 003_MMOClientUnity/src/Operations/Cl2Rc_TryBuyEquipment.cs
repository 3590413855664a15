/*
 * Tries to buy a piece of equipment. SendRequest sends its id, and OnStart hands Rc.OnBuyEquipment
 * that id together with the Response.
 */
using System;
using MMO.Common;
using MMO.Common.Operations;
using MMO.Client.Unity.Allevik;

namespace MMO.Client.Unity.Operations
{
    public class Cl2Rc_TryBuyEquipment : MMO.Common.Operations.Cl2Rc_TryBuyEquipment
    {
        public class Handler : ClBaseOperationHandler<Request, Response>
        {
            private Rc m_rc;

            public Handler(Rc rc) : base(new Request(), new Response())
            {
                m_rc = rc;
            }

            /// <summary>
            /// The equipment id is read back from the Request, which the handler keeps. The
            /// Response goes on unchecked, and SUCCESS is returned whatever it holds.
            /// </summary>
            public override EOpRet OnStart()
            {
                m_rc.OnBuyEquipment(Request.m_equipmentId, Response);
                return EOpRet.SUCCESS;
            }
        }

        public static Handler SendRequest(Rc rc, int iEquipmentId, Action<IOperationHandler, EOpRet> callback)
        {
            var handler = new Handler(rc);
            handler.Request.m_equipmentId = iEquipmentId;
            rc.RequestOperation(EType.Cl2Rc_TryBuyEquipment, handler, callback);
            return handler;
        }
    }
}
