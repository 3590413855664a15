/*
 * SendRequest copies the item's id, type as a byte and IsAi flag, plus the x, y and z of vPoint,
 * into a plain base handler. It passes that handler to NetGame.RequestOperation with no callback
 * and returns it.
 */
using UnityEngine;
using MMO.Common.Operations;

namespace MMO.Client.Unity.Operations
{
    public class LookToPoint : MMO.Common.Operations.LookToPoint
    {
        public static ClBaseOperationHandler<Request, Response> SendRequest(NetGame game, Item item, Vector3 vPoint)
        {
            var handler = new ClBaseOperationHandler<Request, Response>(new Request(), new Response());
            handler.Request.m_itemId = item.Id;
            handler.Request.m_itemType = (byte)item.Type;
            handler.Request.m_fTargetPosX = vPoint.x;
            handler.Request.m_fTargetPosY = vPoint.y;
            handler.Request.m_fTargetPosZ = vPoint.z;
            handler.Request.m_isAi = item.IsAi;
            game.RequestOperation(EType.LookToPoint, handler, null);
            return handler;
        }
    }
}
