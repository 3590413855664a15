namespace MMO.Client.Unity.Operations
{
    public class Cl2Rc_TryToRefreshItems : MMO.Common.Operations.Cl2Rc_TryToRefreshItems
    {
    }
}
