using System;
using MMO.Common;
using MMO.Common.Operations;

namespace MMO.Client.Unity.Operations
{
    public class Cl2Sv_TryToChangeVehicle : MMO.Common.Operations.Cl2Sv_TryToChangeVehicle
    {
        public class Handler : ClBaseOperationHandler<Request, Response>
        {
            public Handler() : base(new Request(), new Response())
            {
            }
        }

        /// <summary>
        /// Asks the game server to give the avatar this vehicle for its next life.
        /// </summary>
        public static Handler SendRequest(NetGame game, int iVehicleId, Action<IOperationHandler, EOpRet> callback)
        {
            var handler = new Handler();
            handler.Request.m_iVehicleId = iVehicleId;
            game.RequestOperation(EType.Cl2Sv_TryToChangeVehicle, handler, callback, true);
            return handler;
        }
    }
}
