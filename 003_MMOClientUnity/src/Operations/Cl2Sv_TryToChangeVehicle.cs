namespace MMO.Client.Unity.Operations
{
    public class Cl2Sv_TryToChangeVehicle : MMO.Common.Operations.Cl2Sv_TryToChangeVehicle
    {
    }
}
