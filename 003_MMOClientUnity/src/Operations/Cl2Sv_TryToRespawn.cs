/*
 * SendRequest builds a Handler with a fresh Request and Response, sets no Request fields, and
 * passes the handler to NetGame.RequestOperation with true as the last argument. The Handler does
 * not override OnStart, so any reaction to the answer comes from the caller's callback.
 */
using System;
using MMO.Common;
using MMO.Common.Operations;

namespace MMO.Client.Unity.Operations
{
    public class Cl2Sv_TryToRespawn : MMO.Common.Operations.Cl2Sv_TryToRespawn
    {
        public class Handler : ClBaseOperationHandler<Request, Response>
        {
            public Handler() : base(new Request(), new Response())
            {
            }
        }

        /// <summary>
        /// Asks the game server to bring the dead avatar back.
        /// </summary>
        public static Handler SendRequest(NetGame game, Action<IOperationHandler, EOpRet> callback)
        {
            var handler = new Handler();
            game.RequestOperation(EType.Cl2Sv_TryToRespawn, handler, callback, true);
            return handler;
        }
    }
}
