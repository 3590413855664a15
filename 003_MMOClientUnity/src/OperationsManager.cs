/*
 * Client-side registry of operations keyed by EType that sends requests through the Peer and
 * routes responses to handlers. Each sent request gets a new integer id written into its
 * parameters, and its handler and callback are kept until a response carrying that id arrives.
 * Responses without an id are handled by a fresh handler from the operation registered for their
 * type. An operation must be registered before it can be requested.
 */
using System;
using System.Collections.Generic;
using MMO.Common;
using MMO.Common.Operations;

namespace MMO.Client.Unity
{
    public class OperationsManager : MMO.Common.IOperationsManager
    {

        public bool RequestOperation(EType eType, IOperationHandler handler, Action<IOperationHandler, EOpRet> finishCallback, bool bReliable = false)
        {
            // Only registered operation types can be sent.
            if (!m_arOperations.ContainsKey(eType))
                return false;

            // Ids start at 1 and grow by one per request, so the third request carries id 3; the
            // pending entry is stored before sending.
            ++m_iNextOperationId;
            m_arActiveOperations.Add(m_iNextOperationId, new ActiveOperationData() { m_finishCallback = finishCallback, m_handler = handler });
            var req = handler.GetRequest().To();
            // The id travels with the request so that OnOperationResponsed can match the response.
            req[(byte)OperationEnvData.OperationId] = m_iNextOperationId;

            OperationsProfiler.Instance.PushToOutQueue(eType.ToString());            
            return m_peer.OpCustom((byte)eType, req, bReliable);
        }

        public bool Register(IOperation op)
        {
            // An already registered type is refused rather than replaced.
            if (m_arOperations.ContainsKey(op.OpType))
                return false;

            op.OpManager = this;
            m_arOperations[op.OpType] = op;
            return true;
        }

        public bool UnRegister(EType eType)
        {
            if (!m_arOperations.ContainsKey(eType))
                return false;

            m_arOperations[eType].OpManager = null;
            m_arOperations.Remove(eType);
            return true;
        }

        public void Update()
        {
            // Gives each handler still waiting for its response one call per update.
            foreach (var op in m_arActiveOperations)
                op.Value.m_handler.OnWaitResponse();
        }

        public Dictionary<byte, object> OnOperationRequested(EType eType, Dictionary<byte, object> data, out ReturnCode returnCode)
        {
            // This manager never serves incoming requests.
            throw new NotSupportedException();
        }

        public bool OnOperationResponsed(EType eType, Dictionary<byte, object> data, ReturnCode returnCode)
        {
            OperationsProfiler.Instance.PushToInQueue(eType.ToString());

            int iOpId = -1;

            if (data.ContainsKey((byte)OperationEnvData.OperationId))
            {
                iOpId = (int)data[(byte)OperationEnvData.OperationId];
            }

            IOperationHandler handler = null;
            ActiveOperationData? activeOpData = null;
            if (iOpId != -1)
            {
                // A response with an unknown id is rejected; a known id is removed so it is
                // matched only once.
                if (!m_arActiveOperations.ContainsKey(iOpId))
                    return false;

                activeOpData = m_arActiveOperations[iOpId];
                handler = activeOpData.Value.m_handler;

                m_arActiveOperations.Remove(iOpId);
            }
            else
            {
                if (!m_arOperations.ContainsKey(eType))
                    return false;

                var op = m_arOperations[eType];
                handler = op.CreateHandler();
            }

            // The handler is disposed after processing on both the success and the failure path.
            using (handler)
            {
                if (returnCode == ReturnCode.Ok)
                {
                    var opHandlingResult = handler.Start(data);

                    if (opHandlingResult == EOpRet.IN_PROGRESS)
                    {
                        // Handling finishes within this call: Update is called repeatedly until
                        // the result leaves IN_PROGRESS.
                        while (opHandlingResult == EOpRet.IN_PROGRESS)
                        {
                            opHandlingResult = handler.Update();
                        }
                    }

                    handler.End();

                    // Only requests sent through RequestOperation have a callback; handlers
                    // created for responses without an id report to no one.
                    if (activeOpData.HasValue)
                    {
                        if (activeOpData.Value.m_finishCallback != null)
                            activeOpData.Value.m_finishCallback(handler, opHandlingResult);
                    }
                }
                else
                {
                    // Any non-Ok return code skips Start and End and reports FAULED to the
                    // callback.
                    handler.OnFauled(returnCode);

                    if (activeOpData.HasValue && activeOpData.Value.m_finishCallback != null)
                    {
                        activeOpData.Value.m_finishCallback(handler, EOpRet.FAULED);
                    }
                }
            }

            return true;
        }

        public OperationsManager(Peer peer)
        {
            this.m_peer = peer;
        }

        private Peer m_peer;
        private int m_iNextOperationId = 0;
        private Dictionary<EType, IOperation> m_arOperations = new Dictionary<EType, IOperation>();
        private Dictionary<int, ActiveOperationData> m_arActiveOperations = new Dictionary<int, ActiveOperationData>();
    }//class
}
