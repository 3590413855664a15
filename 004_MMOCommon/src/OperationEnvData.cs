/*
 * Reserved byte key 254 that marks an operation id.
 */
namespace MMO.Common
{
    public enum OperationEnvData : byte
    {
        OperationId = 254
    }
}
