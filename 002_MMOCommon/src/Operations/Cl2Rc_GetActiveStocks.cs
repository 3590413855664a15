/*
 * Declares an operation whose request carries no data. Its response returns an int array of stocks
 * and a count of seconds left, and OpType links it to its EType value.
 */
namespace MMO.Common.Operations
{
    public class Cl2Rc_GetActiveStocks : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Rc_GetActiveStocks; } }
        
        
        
        public class Request : OperationData
        {
            
        }
        
        public class Response : OperationData
        {
            public int[] m_stocks;
            public int m_secondsLeft;
        }
    }
}
