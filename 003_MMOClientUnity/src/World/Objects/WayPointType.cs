/*
 * A byte-sized tag that marks a waypoint as the start, a normal point or the destination.
 */
namespace MMO.Client.Unity.World.Objects
{
    public enum WayPointType : byte
    {
        Start,
        Normal,
        Destination
    }
}
