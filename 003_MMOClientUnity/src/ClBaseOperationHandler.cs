using System.Collections.Generic;
using MMO.Common;
using MMO.Common.Operations;

namespace MMO.Client.Unity
{
    /// <summary>
    /// Client side of an operation: holds the request that is sent and the response that comes
    /// back; the response is read from the server's data before OnStart runs.
    /// </summary>
    public class ClBaseOperationHandler<TReq, TResp> : IOperationHandler
        where TReq : OperationData
        where TResp : OperationData
    {
        public ClBaseOperationHandler(TReq request, TResp response)
        {
            Request = request;
            Response = response;
        }

        public TReq Request { get; private set; }
        public TResp Response { get; private set; }

        public EOpRet Start(Dictionary<byte, object> arData)
        {
            Response.From(arData);
            return OnStart();
        }

        public virtual EOpRet OnStart()
        {
            return EOpRet.SUCCESS;
        }

        public virtual EOpRet Update()
        {
            return EOpRet.SUCCESS;
        }

        public virtual void End()
        {
        }

        public OperationData GetRequest()
        {
            return Request;
        }

        public OperationData GetResponse()
        {
            return Response;
        }

        public virtual void OnWaitResponse()
        {
        }

        public virtual void OnFauled(ReturnCode code)
        {
        }

        public void Dispose()
        {
        }
    }
}
