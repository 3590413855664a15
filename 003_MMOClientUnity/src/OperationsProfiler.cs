namespace MMO.Client.Unity
{
    /// <summary>
    /// Where the operations sent and answered are reported, by name; nothing in the client reads
    /// the counts back, so none are kept.
    /// </summary>
    public class OperationsProfiler
    {
        public static readonly OperationsProfiler Instance = new OperationsProfiler();

        public void PushToOutQueue(string name)
        {
        }

        public void PushToInQueue(string name)
        {
        }
    }
}
