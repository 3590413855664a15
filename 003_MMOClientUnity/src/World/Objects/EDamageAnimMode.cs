/*
 * Lists three damage animation modes: none, underground and frames.
 */
namespace MMO.Client.Unity.World.Objects
{
    public enum EDamageAnimMode
    {
        NONE,
        UNDERGROUND,
        FRAMES
    }
}
