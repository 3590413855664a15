/*
 * SendRequest copies the account id, account type and token into a new Request and passes the
 * Handler to NetGame.RequestOperation with true as the last argument. The Handler keeps that same
 * NetGame, and its OnStart calls OnEnterToWorld with the item id and position from the Response.
 */
using System;
using UnityEngine;
using MMO.Common;
using MMO.Common.Operations;

namespace MMO.Client.Unity.Operations
{
    public class EnterToWorld : MMO.Common.Operations.EnterToWorld
    {
        public class Handler : ClBaseOperationHandler<Request, Response>
        {
            private NetGame m_game;

            public Handler(NetGame game) : base(new Request(), new Response())
            {
                m_game = game;
            }

            /// <summary>
            /// The avatar is made at the position the server gives.
            /// </summary>
            public override EOpRet OnStart()
            {
                // The three floats become one Vector3, so a Response of 1, 0 and -4 gives (1, 0,
                // -4); nothing here checks them.
                m_game.OnEnterToWorld(Response.m_itemId, new Vector3(Response.m_fPositionX, Response.m_fPositionY, Response.m_fPositionZ));
                return EOpRet.SUCCESS;
            }
        }

        public static Handler SendRequest(NetGame game, int iAccountId, int iAccountType, string strToken, Action<IOperationHandler, EOpRet> callback)
        {
            var handler = new Handler(game);
            handler.Request.m_iAccountId = iAccountId;
            handler.Request.m_iAccountType = iAccountType;
            handler.Request.m_strToken = strToken;
            game.RequestOperation(EType.EnterToWorld, handler, callback, true);
            return handler;
        }
    }
}
