/*
 * Declares the EnterToWorld operation. The request carries an account id, an account type and a
 * token string. The response returns an item id, a starting position, a world name, a bounding box
 * and tile dimensions.
 */
using System; using System.Collections.Generic;
using System.Security.Cryptography;
namespace MMO.Common.Operations
{ public class EnterToWorld : BaseOperation
    { public class Request : OperationData
    { public int m_iAccountId; public int m_iAccountType;
        public string m_strToken; }
        public class Response : OperationData
        { public string m_itemId;
        public float m_fPositionX; public float m_fPositionY;
        public float m_fPositionZ; public string m_strWorldName;
        /// <summary>
        /// The box is stored as two corner points, bottom-right and top-left, each split into X, Y
        /// and Z floats.
        /// </summary>
        public float m_fBottomRightX; public float m_fBottomRightY;
        public float m_fBottomRightZ; public float m_fTopLeftX;
        public float m_fTopLeftY; public float m_fTopLeftZ;
        /// <summary>
        /// Tile size is one float per axis.
        /// </summary>
        public float m_fTileDimensionsX; public float m_fTileDimensionsY;
        public float m_fTileDimensionsZ; }
        public override EType OpType { get { return EType.EnterToWorld; } }
    } }
