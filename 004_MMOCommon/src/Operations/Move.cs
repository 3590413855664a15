/*
 * Declares the Move operation. The request names an item, gives a target position, a two-float
 * control axis and a move flag. The response reports success.
 */
using System; using System.Collections.Generic;
using System.Security.Cryptography;
namespace MMO.Common.Operations
{ public class Move : BaseOperation
    { public class Request : OperationData
        { public string m_itemId;
        public byte m_itemType; public float m_fTargetPosX;
        public float m_fTargetPosY; public float m_fTargetPosZ;
        /// <summary>
        /// The control axis has only X and Y components, unlike the three-axis target position.
        /// </summary>
        public float m_fControllAxisX; public float m_fControllAxisY;
        public bool m_bMove; }
        public class Response : OperationData
        { public bool m_bSuccess; }
        public override EType OpType { get { return EType.Move; } }
    } }
