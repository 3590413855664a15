/*
 * Pairs a pending operation's handler with the callback to run when that operation finishes.
 */
using System;
using MMO.Common;

namespace MMO.Client.Unity
{
    public struct ActiveOperationData
    {
        public IOperationHandler m_handler;
        public Action<IOperationHandler, EOpRet> m_finishCallback;
    }
}
