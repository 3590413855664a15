/*
 * Asks to end an upgrade. SendRequest sends the upgrade type, the item id and the force flag.
 * OnStart passes the Response to Rc.OnEndUpgrade unchecked and returns SUCCESS.
 */
using System;
using MMO.Common;
using MMO.Common.Operations;
using MMO.Client.Unity.Allevik;

namespace MMO.Client.Unity.Operations
{
    public class Cl2Rc_TryEndUpgrade : MMO.Common.Operations.Cl2Rc_TryEndUpgrade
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
                m_rc.OnEndUpgrade(Response);
                return EOpRet.SUCCESS;
            }
        }

        public static Handler SendRequest(Rc rc, EUpgradeType eType, int iItemId, bool bForce, Action<IOperationHandler, EOpRet> callback)
        {
            var handler = new Handler(rc);
            // The request holds the type as a byte, and the cast keeps only the low 8 bits. An
            // EUpgradeType value of 2 is sent as 2, but a value of 258 would also arrive as 2.
            handler.Request.m_upgradeType = (byte)eType;
            handler.Request.m_itemId = iItemId;
            handler.Request.m_bForce = bForce;
            rc.RequestOperation(EType.Cl2Rc_TryEndUpgrade, handler, callback);
            return handler;
        }
    }
}
