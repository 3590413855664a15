/*
 * Sends an EGamePlatfrom value, a player id and a device id as Cl2Rc_TryMigrate. OnStart hands the
 * Response as a whole to Rc.OnTryMigrate, so the matching work happens there and not in this
 * handler.
 */
using System;
using MMO.Common;
using MMO.Common.Operations;
using MMO.Client.Unity.Allevik;

namespace MMO.Client.Unity.Operations
{
    public class Cl2Rc_TryMigrate : MMO.Common.Operations.Cl2Rc_TryMigrate
    {
        public class Handler : ClBaseOperationHandler<Request, Response>
        {
            private Rc m_rc;

            public Handler(Rc rc) : base(new Request(), new Response())
            {
                m_rc = rc;
            }

            /// <summary>
            /// The account that the platform player or the device belongs to, when the server
            /// knows one, is offered to the listeners.
            /// </summary>
            public override EOpRet OnStart()
            {
                // SUCCESS is returned whatever the Response holds.
                m_rc.OnTryMigrate(Response);
                return EOpRet.SUCCESS;
            }
        }

        /// <summary>
        /// Both ids are sent as given, and nothing here checks them for null or empty. The callback
        /// may be left out, in which case null is passed on.
        /// </summary>
        public static Handler SendRequest(Rc rc, EGamePlatfrom ePlatform, string strPlayerId, string strDeviceId, Action<IOperationHandler, EOpRet> callback = null)
        {
            var handler = new Handler(rc);
            handler.Request.m_platform = ePlatform;
            handler.Request.m_playerId = strPlayerId;
            handler.Request.m_deviceId = strDeviceId;
            rc.RequestOperation(EType.Cl2Rc_TryMigrate, handler, callback, true);
            return handler;
        }
    }
}
