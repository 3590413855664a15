using System;
using MMO.Common;
using MMO.Common.Operations;
using MMO.Client.Unity.Allevik;

namespace MMO.Client.Unity.Operations
{
    public class Cl2Rc_TryToPickupDailyBonus : MMO.Common.Operations.Cl2Rc_TryToPickupDailyBonus
    {
        public class Handler : ClBaseOperationHandler<Request, Response>
        {
            private Rc m_rc;

            public Handler(Rc rc) : base(new Request(), new Response())
            {
                m_rc = rc;
            }

            /// <summary>
            /// Whatever the result, the server tells the days taken, the next pickup time and the
            /// balances; they are in place before the caller reads them.
            /// </summary>
            public override EOpRet OnStart()
            {
                m_rc.OnPickupDailyBonus(Response);
                return EOpRet.SUCCESS;
            }
        }

        public static Handler SendRequest(Rc rc, Action<IOperationHandler, EOpRet> callback)
        {
            var handler = new Handler(rc);
            rc.RequestOperation(EType.Cl2Rc_TryToPickupDailyBonus, handler, callback, true);
            return handler;
        }
    }
}
