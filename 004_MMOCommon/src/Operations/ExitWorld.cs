/*
 * Declares the ExitWorld operation, whose request and response have no fields, so only OpType
 * distinguishes it.
 */
using System; using System.Collections.Generic;
using System.Security.Cryptography;
namespace MMO.Common.Operations
{ public class ExitWorld : BaseOperation
    { public class Request : OperationData
        { }
        public class Response : OperationData
        { }
        public override EType OpType { get { return EType.ExitWorld; } }
    } }
