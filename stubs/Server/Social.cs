// Plain stand-in of the lobby server's social operations, written for this project.
namespace Server
{
    public class Social
    {
        public Social(Host host)
        {
        }
    }
}
