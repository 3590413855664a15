// Plain stand-in of the lobby server's hangar operations, written for this project.
namespace Server
{
    public class Hangar
    {
        public Hangar(Host host)
        {
        }
    }
}
