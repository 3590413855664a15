/*
 * Requests the week event data. An empty Request is sent, and OnStart passes the whole Response to
 * Rc.OnWeekEventData and returns SUCCESS.
 */
using System;
using MMO.Common;
using MMO.Common.Operations;
using MMO.Client.Unity.Allevik;

namespace MMO.Client.Unity.Operations
{
    public class Cl2Rc_GetWeekEventData : MMO.Common.Operations.Cl2Rc_GetWeekEventData
    {
        public class Handler : ClBaseOperationHandler<Request, Response>
        {
            private Rc m_rc;

            public Handler(Rc rc) : base(new Request(), new Response())
            {
                m_rc = rc;
            }

            /// <summary>
            /// Nothing in the Response is checked here, so OnWeekEventData receives it as it
            /// arrived, and SUCCESS is returned either way.
            /// </summary>
            public override EOpRet OnStart()
            {
                m_rc.OnWeekEventData(Response);
                return EOpRet.SUCCESS;
            }
        }

        public static Handler SendRequest(Rc rc, Action<IOperationHandler, EOpRet> callback)
        {
            var handler = new Handler(rc);
            rc.RequestOperation(EType.Cl2Rc_GetWeekEventData, handler, callback);
            return handler;
        }
    }
}
