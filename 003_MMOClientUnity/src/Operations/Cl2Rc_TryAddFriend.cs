/*
 * Fills a request with one integer id, passes it with its handler to the given Rc's
 * RequestOperation, and returns that handler to the caller.
 */
using System;

using MMO.Common;
using MMO.Common.Operations;

namespace MMO.Client.Unity.Operations
{
    public class Cl2Rc_TryAddFriend : MMO.Common.Operations.Cl2Rc_TryAddFriend
    {
        public static Cl2Rc_TryAddFriend.Handler SendRequest(Allevik.Rc rc, Int32 iId, Action<IOperationHandler, EOpRet> callback = null)
        {
            Cl2Rc_TryAddFriend.Handler handler = new Cl2Rc_TryAddFriend.Handler(rc);
            handler.Request.m_id = iId;
            rc.RequestOperation(EType.Cl2Rc_TryAddFriend, handler, callback, true);

            return handler;
        }

        public class Handler : ClBaseOperationHandler<Request, Response>
        {
            private Allevik.Rc m_rc;
            public Handler(Allevik.Rc rc)
                : base(new Request(), new Response())
            {
                m_rc = rc;
            }

            /// <summary>
            /// Returns SUCCESS without checking the request's id or the stored Rc.
            /// </summary>
            public override EOpRet OnStart()
            {
                return EOpRet.SUCCESS;
            }
        }
    }
}
