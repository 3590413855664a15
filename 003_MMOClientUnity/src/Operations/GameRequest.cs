using System;
using MMO.Common;
using MMO.Common.Operations;
using MMO.Client.Unity.Allevik;

namespace MMO.Client.Unity.Operations
{
    public class GameRequest : MMO.Common.Operations.GameRequest
    {
        public class Handler : ClBaseOperationHandler<Request, Response>
        {
            public Handler() : base(new Request(), new Response())
            {
            }
        }

        /// <summary>
        /// Asks the lobby server for a battle in the vehicle given; the answer comes as the
        /// Rc2Cl_JoinGame event (Rc.OnRequestJoinGame).
        /// </summary>
        public static Handler SendRequest(Rc rc, int iVehicleId, Action<IOperationHandler, EOpRet> callback = null)
        {
            var handler = new Handler();
            handler.Request.m_iVehicleId = iVehicleId;
            rc.RequestOperation(EType.GameRequest, handler, callback, true);
            return handler;
        }
    }
}
