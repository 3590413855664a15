/*
 * Declares the TryPickUp operation. The request names the acting item by id and type, a scene
 * object id, the picked-up item's id and an AI flag. The response reports success.
 */
using System; using System.Collections.Generic;
using System.Security.Cryptography;
namespace MMO.Common.Operations
{ public class TryPickUp : BaseOperation
    { public override EType OpType { get { return EType.TryPickUp; } }
        public class Request : OperationData
        { public string m_itemId;
        public byte m_itemType; public int m_iSceneObjectId;
        public string m_pickupItemId; public bool m_isAi; }
        public class Response : OperationData
        { public bool m_bSuccess; }
    } }
