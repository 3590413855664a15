/*
 * Declares the CreateExplosion operation. Its request carries an item id and type, a bullet item
 * id, a position and two flags. Its response returns a success flag and an item id.
 */
using System; using System.Collections.Generic;
using System.Security.Cryptography;
namespace MMO.Common.Operations
{ public class CreateExplosion : BaseOperation
    { public class Request : OperationData
        { public string m_itemId;
        public byte m_itemType; public string m_bulletItemId;
        public float m_fPosX; public float m_fPosY;
        public float m_fPosZ; public bool m_isAi;
        public bool m_bSafely; }
        public class Response : OperationData
        { public bool m_bSuccess;
        public string m_itemId; }
        /// <summary>
        /// Ties this class to EType.CreateExplosion.
        /// </summary>
        public override EType OpType { get { return EType.CreateExplosion; } }
    } }
