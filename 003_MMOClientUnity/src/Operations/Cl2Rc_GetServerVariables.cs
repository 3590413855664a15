/*
 * Asks the server for named variables. SendRequest puts the names array into a new Request and
 * sends a Handler that keeps no Rc and overrides nothing, so the callback or the caller reads the
 * values from the Response.
 */
using System;
using MMO.Common;
using MMO.Common.Operations;
using MMO.Client.Unity.Allevik;

namespace MMO.Client.Unity.Operations
{
    public class Cl2Rc_GetServerVariables : MMO.Common.Operations.Cl2Rc_GetServerVariables
    {
        public class Handler : ClBaseOperationHandler<Request, Response>
        {
            public Handler() : base(new Request(), new Response())
            {
            }
        }

        public static Handler SendRequest(Rc rc, string[] names, Action<IOperationHandler, EOpRet> callback)
        {
            var handler = new Handler();
            handler.Request.m_names = names;
            rc.RequestOperation(EType.Cl2Rc_GetServerVariables, handler, callback);
            return handler;
        }
    }
}
