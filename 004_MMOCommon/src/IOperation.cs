using System;
using System.Collections.Generic;
using MMO.Common.Operations;

namespace MMO.Common
{
    /// <summary>
    /// Routes operations by EType; Register and UnRegister report success as a bool.
    /// </summary>
    public interface IOperationsManager
    {
        bool Register(IOperation op);
        bool UnRegister(EType eType);
        void Update();
        /// <summary>
        /// Returns the response data and passes the result code back through the out parameter
        /// returnCode.
        /// </summary>
        Dictionary<byte, object> OnOperationRequested(EType eType, Dictionary<byte, object> data, out ReturnCode returnCode);
        bool OnOperationResponsed(EType eType, Dictionary<byte, object> data, ReturnCode returnCode);
    }

    /// <summary>
    /// OpManager has a setter, so the owning manager can be assigned after the operation is
    /// created.
    /// </summary>
    public interface IOperation : IDisposable
    {
        EType OpType { get; }
        IOperationsManager OpManager { get; set; }
        /// <summary>
        /// Handlers are IDisposable, so each created handler needs disposing by whoever holds it.
        /// </summary>
        IOperationHandler CreateHandler();
    }

    public interface IOperationHandler : IDisposable
    {
        /// <summary>
        /// Метод вызываемый при старте операции
        /// </summary>
        /// <param name="arData">Ссылка на словарь данных операции</param>
        /// <returns>Код завершения операции</returns>
        EOpRet Start(Dictionary<byte, object> arData);

        /// <summary>
        /// Update operation handling
        /// </summary>
        EOpRet Update();

        /// <summary>
        /// Operation ending callback
        /// </summary>
        void End();

        /// <summary>
        /// Request and response data are exposed apart from the dictionary passed to Start.
        /// </summary>
        OperationData GetRequest();
        OperationData GetResponse();
       
        /// <summary>
        /// Calls when operation waiting for response from target side
        /// </summary>
        void OnWaitResponse();

        /// <summary>
        /// Calls when operation cant be performed
        /// </summary>
        /// <param name="code">Error code of failing</param>
        void OnFauled(ReturnCode code);
    }
}
