namespace MMO.Common.Operations
{
    /// <summary>
    /// Base of every operation: its code and the manager it is registered with. A client
    /// operation builds its own handler in SendRequest, so none is made here.
    /// </summary>
    public abstract class BaseOperation : IOperation
    {
        public abstract EType OpType { get; }

        public IOperationsManager OpManager { get; set; }

        public virtual IOperationHandler CreateHandler()
        {
            return null;
        }

        public void Dispose()
        {
            OpManager = null;
        }
    }
}
