/*
 * Reports a chat channel's state. SendRequest writes the channel id, an EChatSatet value and the
 * last message id into a new Request, sends it through Rc.RequestOperation with the optional
 * callback and returns the handler.
 */
using System;
using MMO.Common;
using MMO.Common.Operations;
using MMO.Client.Unity.Allevik;

namespace MMO.Client.Unity.Operations
{
    public class Cl2Rc_ChatState : MMO.Common.Operations.Cl2Rc_ChatState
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
        /// The last message id is sent unchanged, and nothing in this file reads the Response.
        /// </summary>
        public static Handler SendRequest(Rc rc, int iChannelId, EChatSatet eState, int iLastMessageId, Action<IOperationHandler, EOpRet> callback = null)
        {
            var handler = new Handler(rc);
            handler.Request.m_channelId = iChannelId;
            handler.Request.m_state = eState;
            handler.Request.m_lastMessageId = iLastMessageId;
            rc.RequestOperation(EType.Cl2Rc_ChatState, handler, callback, true);
            return handler;
        }
    }
}
