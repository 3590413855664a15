// Plain stand-in, written for this project, for the GoogleAnalytics client plugin: event hits are dropped, nothing
// is sent.
namespace GoogleAnalytics
{
    public static class Client
    {
        public static void SendEventHit(string category, string action, string label, long value = -1, bool nonInteraction = false)
        {
        }
    }
}
