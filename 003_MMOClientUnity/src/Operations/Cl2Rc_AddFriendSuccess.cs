/*
 * Sends Cl2Rc_AddFriendSuccess for one id. SendRequest builds a Handler with a new Request and
 * Response, writes the id into the request and hands the handler and the optional callback to
 * Rc.RequestOperation.
 */
using System;
using MMO.Common;
using MMO.Common.Operations;
using MMO.Client.Unity.Allevik;

namespace MMO.Client.Unity.Operations
{
    public class Cl2Rc_AddFriendSuccess : MMO.Common.Operations.Cl2Rc_AddFriendSuccess
    {
        public class Handler : ClBaseOperationHandler<Request, Response>
        {
            private Rc m_rc;

            public Handler(Rc rc) : base(new Request(), new Response())
            {
                m_rc = rc;
            }
        }

        /// <summary>
        /// The Handler overrides nothing, so the caller reads any reply through this returned
        /// handler or through the callback.
        /// </summary>
        public static Handler SendRequest(Rc rc, int iId, Action<IOperationHandler, EOpRet> callback = null)
        {
            var handler = new Handler(rc);
            handler.Request.m_id = iId;
            rc.RequestOperation(EType.Cl2Rc_AddFriendSuccess, handler, callback, true);
            return handler;
        }
    }
}
