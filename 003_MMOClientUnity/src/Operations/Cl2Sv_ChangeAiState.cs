namespace MMO.Client.Unity.Operations
{
    public class Cl2Sv_ChangeAiState : MMO.Common.Operations.Cl2Sv_ChangeAiState
    {
    }
}
