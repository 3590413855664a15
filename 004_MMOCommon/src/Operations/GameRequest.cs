/*
 * Declares the GameRequest operation: the request carries a single vehicle id and the response is
 * empty.
 */
using System; using System.Collections.Generic;
using System.Security.Cryptography;
namespace MMO.Common.Operations
{ public class GameRequest : BaseOperation
    { public class Request : OperationData
    { public int m_iVehicleId; }
        public class Response : OperationData
        { }
        public override EType OpType { get { return EType.GameRequest; } }
    } }
