using System;
using MMO.Common;
using MMO.Common.Operations;
using MMO.Client.Unity.Allevik;

namespace MMO.Client.Unity.Operations
{
    public class Cl2Rc_StartRevardedAds : MMO.Common.Operations.Cl2Rc_StartRevardedAds
    {
        public class Handler : ClBaseOperationHandler<Request, Response>
        {
            public Handler() : base(new Request(), new Response())
            {
            }

            /// <summary>
            /// The token is kept by the caller, which hands it back when the video is finished.
            /// </summary>
            public override EOpRet OnStart()
            {
                return EOpRet.SUCCESS;
            }
        }

        public static Handler SendRequest(Rc rc, string type, Action<IOperationHandler, EOpRet> callback)
        {
            var handler = new Handler();
            handler.Request.m_type = type;
            rc.RequestOperation(EType.Cl2Rc_StartRevardedAds, handler, callback);
            return handler;
        }
    }
}
