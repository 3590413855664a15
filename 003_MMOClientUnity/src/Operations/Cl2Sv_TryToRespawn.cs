namespace MMO.Client.Unity.Operations
{
    public class Cl2Sv_TryToRespawn : MMO.Common.Operations.Cl2Sv_TryToRespawn
    {
    }
}
