/*
 * Takes the shared Cl2Sv_CheatsDetected definition unchanged; no client handler or sender.
 */
namespace MMO.Client.Unity.Operations
{
    public class Cl2Sv_CheatsDetected : MMO.Common.Operations.Cl2Sv_CheatsDetected
    {
    }
}
