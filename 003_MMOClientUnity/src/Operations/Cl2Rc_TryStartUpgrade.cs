/*
 * Starts or checks an upgrade of a vehicle. SendRequest sends the upgrade type as a byte, the
 * vehicle id and the check flag. OnStart passes the Response to Rc.OnStartUpgrade and returns
 * SUCCESS.
 */
using System;
using MMO.Common;
using MMO.Common.Operations;
using MMO.Client.Unity.Allevik;

namespace MMO.Client.Unity.Operations
{
    public class Cl2Rc_TryStartUpgrade : MMO.Common.Operations.Cl2Rc_TryStartUpgrade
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
                // Both kinds of request take this same path, so OnStartUpgrade receives the
                // Response to a check just as it receives the Response to a real start.
                m_rc.OnStartUpgrade(Response);
                return EOpRet.SUCCESS;
            }
        }

        /// <summary>
        /// With bCheck the server starts nothing and only tells the upgrade that runs, if any.
        /// </summary>
        public static Handler SendRequest(Rc rc, EUpgradeType eType, int iVehicleId, bool bCheck, Action<IOperationHandler, EOpRet> callback)
        {
            var handler = new Handler(rc);
            // As in the end request, the byte cast keeps only the low 8 bits of the EUpgradeType
            // value.
            handler.Request.m_upgradeType = (byte)eType;
            handler.Request.m_vehicleId = iVehicleId;
            handler.Request.m_bCheck = bCheck;
            rc.RequestOperation(EType.Cl2Rc_TryStartUpgrade, handler, callback);
            return handler;
        }
    }
}
