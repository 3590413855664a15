// Plain stand-in of the lobby server's shop operations, written for this project.
namespace Server
{
    public class Shop
    {
        public Shop(Host host)
        {
        }
    }
}
