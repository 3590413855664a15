// Plain stand-in of the lobby server's upgrades operations, written for this project.
namespace Server
{
    public class Upgrades
    {
        public Upgrades(Host host)
        {
        }
    }
}
