/*
 * Sends one EGroupAction as Cl2Rc_GroupAction. SendRequest stores the action in a new Request,
 * hands the Handler and the optional callback to Rc.RequestOperation and returns the handler.
 */
using System;
using MMO.Common;
using MMO.Common.Operations;
using MMO.Client.Unity.Allevik;

namespace MMO.Client.Unity.Operations
{
    public class Cl2Rc_GroupAction : MMO.Common.Operations.Cl2Rc_GroupAction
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
        /// The Handler overrides nothing, so a reply is seen only through the callback or the
        /// returned handler.
        /// </summary>
        public static Handler SendRequest(Rc rc, EGroupAction eAction, Action<IOperationHandler, EOpRet> callback = null)
        {
            var handler = new Handler(rc);
            handler.Request.m_action = eAction;
            rc.RequestOperation(EType.Cl2Rc_GroupAction, handler, callback, true);
            return handler;
        }
    }
}
