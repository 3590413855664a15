namespace MMO.Client.Unity.Operations
{
    public class Cl2Rc_TryToRefreshEquipments : MMO.Common.Operations.Cl2Rc_TryToRefreshEquipments
    {
    }
}
