/*
 * SendRequest packs the item's id and byte type, vFrom and vDir as six floats, the weapon id and
 * the item's IsAi flag into a plain base handler. Unlike the move and look senders, it passes the
 * caller's callback to NetGame.RequestOperation instead of null.
 */
using System;
using UnityEngine;
using MMO.Common;
using MMO.Common.Operations;

namespace MMO.Client.Unity.Operations
{
    public class TryAttack : MMO.Common.Operations.TryAttack
    {
        /// <summary>
        /// Fires the weapon from vFrom in the direction vDir; the response says whether the server
        /// let it fire.
        /// </summary>
        public static ClBaseOperationHandler<Request, Response> SendRequest(NetGame game, Item item, int iWeaponId, Vector3 vFrom, Vector3 vDir, Action<IOperationHandler, EOpRet> callback)
        {
            var handler = new ClBaseOperationHandler<Request, Response>(new Request(), new Response());
            handler.Request.m_itemId = item.Id;
            handler.Request.m_itemType = (byte)item.Type;
            handler.Request.m_fSpawnPosX = vFrom.x;
            handler.Request.m_fSpawnPosY = vFrom.y;
            handler.Request.m_fSpawnPosZ = vFrom.z;
            // vDir goes out as given and is not normalized here, so its length reaches the Request
            // unchanged.
            handler.Request.m_fSpawnDirX = vDir.x;
            handler.Request.m_fSpawnDirY = vDir.y;
            handler.Request.m_fSpawnDirZ = vDir.z;
            handler.Request.m_iWeaponId = iWeaponId;
            handler.Request.m_isAi = item.IsAi;
            game.RequestOperation(EType.TryAttack, handler, callback);
            return handler;
        }
    }
}
