/*
 * Removes a friend by id. SendRequest sends the id, and when the Response's m_result is true,
 * OnStart drops the matching entries from Rc.Friends.
 */
using System;
using MMO.Common;
using MMO.Common.Operations;
using MMO.Client.Unity.Allevik;

namespace MMO.Client.Unity.Operations
{
    public class Cl2Rc_RemoveFriend : MMO.Common.Operations.Cl2Rc_RemoveFriend
    {
        public class Handler : ClBaseOperationHandler<Request, Response>
        {
            private Rc m_rc;

            public Handler(Rc rc) : base(new Request(), new Response())
            {
                m_rc = rc;
            }

            /// <summary>
            /// A removal that the server made takes the friend out of the account's list.
            /// </summary>
            public override EOpRet OnStart()
            {
                // RemoveAll takes out every entry whose id equals the requested id, so duplicates
                // go together. With no match, or when m_result is false, the list stays as it was,
                // and SUCCESS is still returned.
                if (Response.m_result)
                    m_rc.Friends.RemoveAll(friend => friend.id == Request.m_id);
                return EOpRet.SUCCESS;
            }
        }

        public static Handler SendRequest(Rc rc, int iId, Action<IOperationHandler, EOpRet> callback = null)
        {
            var handler = new Handler(rc);
            handler.Request.m_id = iId;
            rc.RequestOperation(EType.Cl2Rc_RemoveFriend, handler, callback, true);
            return handler;
        }
    }
}
