/*
 * Declares the GetProperties operation. The request names an item by id and type with a revision
 * number, and the response returns only a success flag.
 */
using System; using System.Collections.Generic;
using System.Security.Cryptography;
namespace MMO.Common.Operations
{ public class GetProperties : BaseOperation
    { public class Request : OperationData
    { public string m_itemId; public byte m_itemType;
        /// <summary>
        /// The revision is a plain int with no default beyond zero.
        /// </summary>
        public int m_revision; }
        public class Response : OperationData
        { public bool m_bSuccess; }
        public override EType OpType { get { return EType.GetProperties; } }
    } }
