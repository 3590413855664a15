/*
 * Declares the TryAttack operation. The request names an item by id and type, gives a spawn
 * position and a spawn direction as three floats each, a weapon id and an AI flag.
 */
using System; using System.Collections.Generic;
using System.Security.Cryptography;
namespace MMO.Common.Operations
{ public class TryAttack : BaseOperation
    { public class Request : OperationData
        { public string m_itemId;
        public byte m_itemType; public float m_fSpawnPosX;
        public float m_fSpawnPosY; public float m_fSpawnPosZ;
        public float m_fSpawnDirX; public float m_fSpawnDirY;
        public float m_fSpawnDirZ; public int m_iWeaponId;
        public bool m_isAi; }
        /// <summary>
        /// The response reports success only.
        /// </summary>
        public class Response : OperationData
        { public bool m_bSuccess; }
        public override EType OpType { get { return EType.TryAttack; } }
    } }
