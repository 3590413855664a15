/*
 * Takes the shared CreateExplosion definition unchanged; no client handler or sender.
 */
namespace MMO.Client.Unity.Operations
{
    public class CreateExplosion : MMO.Common.Operations.CreateExplosion
    {
    }
}
