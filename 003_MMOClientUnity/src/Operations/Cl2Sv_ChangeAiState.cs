using System;
using MMO.Common;
using MMO.Common.Operations;

namespace MMO.Client.Unity.Operations
{
    public class Cl2Sv_ChangeAiState : MMO.Common.Operations.Cl2Sv_ChangeAiState
    {
        public class Handler : ClBaseOperationHandler<Request, Response>
        {
            public Handler() : base(new Request(), new Response())
            {
            }
        }

        /// <summary>
        /// Asks the game server to change the state of the AI tank itemId: what changes, and its
        /// new value.
        /// </summary>
        public static Handler SendRequest(NetGame game, string itemId, EChangeAiStateType type, int iValue, string strValue, Action<IOperationHandler, EOpRet> callback)
        {
            var handler = new Handler();
            handler.Request.m_itemId = itemId;
            handler.Request.m_type = (byte)type;
            handler.Request.m_iValue = iValue;
            handler.Request.m_strValue = strValue;
            game.RequestOperation(EType.Cl2Sv_ChangeAiState, handler, callback);
            return handler;
        }
    }
}
