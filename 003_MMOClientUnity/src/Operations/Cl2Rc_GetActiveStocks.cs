/*
 * Asks for the active stock offers with an empty Request. The Handler keeps no Rc, and its OnStart
 * returns SUCCESS without reading the Response, so the Response is only read outside this file.
 */
using System;
using MMO.Common;
using MMO.Common.Operations;
using MMO.Client.Unity.Allevik;

namespace MMO.Client.Unity.Operations
{
    public class Cl2Rc_GetActiveStocks : MMO.Common.Operations.Cl2Rc_GetActiveStocks
    {
        public class Handler : ClBaseOperationHandler<Request, Response>
        {
            public Handler() : base(new Request(), new Response())
            {
            }

            /// <summary>
            /// The offers are kept by StocksManager, which reads them in its callback.
            /// </summary>
            public override EOpRet OnStart()
            {
                return EOpRet.SUCCESS;
            }
        }

        /// <summary>
        /// The rc is used only to send the request; the handler does not keep it, and the callback
        /// must be given.
        /// </summary>
        public static Handler SendRequest(Rc rc, Action<IOperationHandler, EOpRet> callback)
        {
            var handler = new Handler();
            rc.RequestOperation(EType.Cl2Rc_GetActiveStocks, handler, callback);
            return handler;
        }
    }
}
