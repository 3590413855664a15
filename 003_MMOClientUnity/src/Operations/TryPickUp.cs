/*
 * Client side of the pick-up operation. Two public SendRequest overloads name the target in one of
 * two ways: by a scene object or by a pickup item id. Both call a private overload, which fills
 * the request from the picking item and passes the handler to NetGame.RequestOperation. OnStart
 * turns the response's success flag into SUCCESS or FAULED.
 */
using System;
using ExitGames.Client.Photon;
using MMO.Common;
using MMO.Common.Operations;
using MMO.Client.Unity;
using MMO.Common.World;

namespace MMO.Client.Unity.Operations
{
    public class TryPickUp : MMO.Common.Operations.TryPickUp
    {
        public class Handler : ClBaseOperationHandler<TryPickUp.Request, TryPickUp.Response>
        {
            private NetGame m_game;

            public Handler(NetGame game) : base(new TryPickUp.Request(), new TryPickUp.Response())
            {
                m_game = game;
            }

            public override EOpRet OnStart()
            {
                if (!Response.m_bSuccess)
                    return EOpRet.FAULED;
                return EOpRet.SUCCESS;
            }
        }

        public static Handler SendRequest(NetGame game, Item item, ISceneObject sceneObject, Action<IOperationHandler, EOpRet> callback = null)
        {
            // Scene object path: the pickup item id is sent as an empty string.
            return SendRequest(game, item, sceneObject, string.Empty, callback);
        }

        public static Handler SendRequest(NetGame game, Item item, string pickupItemId, Action<IOperationHandler, EOpRet> callback = null)
        {
            // Id path: with no scene object, the scene object id is sent as 0.
            return SendRequest(game, item, null, pickupItemId, callback);
        }

        private static Handler SendRequest(NetGame game, Item item, ISceneObject sceneObject, string pickupItemId, Action<IOperationHandler, EOpRet> callback = null)
        {
            Handler handler = new Handler(game);
            handler.Request.m_itemId = item.Id;
            // The item's type is narrowed to a byte for the request.
            handler.Request.m_itemType = (Byte)item.Type;
            // 0 marks that no scene object is given.
            handler.Request.m_iSceneObjectId = sceneObject == null ? 0 : sceneObject.Id;
            handler.Request.m_pickupItemId = pickupItemId;
            handler.Request.m_isAi = item.IsAi;

            game.RequestOperation(EType.TryPickUp, handler, callback);

            return handler;
        }
    }

}
