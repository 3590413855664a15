/*
 * Reports the end of a rewarded ad. SendRequest writes the token and the finished flag into a new
 * Request and sends it. The Handler keeps no Rc, and its OnStart changes no state and returns
 * SUCCESS.
 */
using System;
using MMO.Common;
using MMO.Common.Operations;
using MMO.Client.Unity.Allevik;

namespace MMO.Client.Unity.Operations
{
    public class Cl2Rc_FinishRevardedAds : MMO.Common.Operations.Cl2Rc_FinishRevardedAds
    {
        public class Handler : ClBaseOperationHandler<Request, Response>
        {
            public Handler() : base(new Request(), new Response())
            {
            }

            /// <summary>
            /// The golds after the reward are applied by the caller (ShowAdsBtn hands them to the
            /// reward dialog).
            /// </summary>
            public override EOpRet OnStart()
            {
                return EOpRet.SUCCESS;
            }
        }

        /// <summary>
        /// Unlike several other senders, this callback has no default, so every caller must pass
        /// one, even if that value is null. The rc is used only for sending.
        /// </summary>
        public static Handler SendRequest(Rc rc, string token, bool finished, Action<IOperationHandler, EOpRet> callback)
        {
            var handler = new Handler();
            handler.Request.m_token = token;
            handler.Request.m_bFinished = finished;
            rc.RequestOperation(EType.Cl2Rc_FinishRevardedAds, handler, callback, true);
            return handler;
        }
    }
}
