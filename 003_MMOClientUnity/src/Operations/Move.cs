/*
 * SendRequest packs the item's id and byte type, the target position, the control axis and the
 * bMove flag into a plain base handler. It passes that handler to NetGame.RequestOperation without
 * a callback.
 */
using UnityEngine;
using MMO.Common.Operations;

namespace MMO.Client.Unity.Operations
{
    public class Move : MMO.Common.Operations.Move
    {
        public static ClBaseOperationHandler<Request, Response> SendRequest(NetGame game, Item item, Vector3 vTarget, Vector3 vControlAxis, bool bMove)
        {
            var handler = new ClBaseOperationHandler<Request, Response>(new Request(), new Response());
            handler.Request.m_itemId = item.Id;
            handler.Request.m_itemType = (byte)item.Type;
            handler.Request.m_fTargetPosX = vTarget.x;
            handler.Request.m_fTargetPosY = vTarget.y;
            handler.Request.m_fTargetPosZ = vTarget.z;
            // Only x and y of vControlAxis go into the Request; its z is dropped.
            handler.Request.m_fControllAxisX = vControlAxis.x;
            handler.Request.m_fControllAxisY = vControlAxis.y;
            handler.Request.m_bMove = bMove;
            game.RequestOperation(EType.Move, handler, null);
            return handler;
        }
    }
}
