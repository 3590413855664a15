/*
 * Declares the LookToPoint operation. The request names an item by id and type, gives a target
 * point as three floats and sets an AI flag.
 */
using System; using System.Collections.Generic;
using System.Security.Cryptography;
namespace MMO.Common.Operations
{ public class LookToPoint : BaseOperation
    { public class Request : OperationData
        { public string m_itemId;
        public byte m_itemType; public float m_fTargetPosX;
        public float m_fTargetPosY; public float m_fTargetPosZ;
        public bool m_isAi; }
        /// <summary>
        /// The response reports success only.
        /// </summary>
        public class Response : OperationData
        { public bool m_bSuccess; }
        public override EType OpType { get { return EType.LookToPoint; } }
    } }
