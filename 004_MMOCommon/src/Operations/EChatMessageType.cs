/*
 * Chat message kinds: eGLOBAL is 0, ePRIVATE follows as 1.
 */
namespace MMO.Common.Operations
{
    public enum EChatMessageType : byte
    {
        eGLOBAL = 0,
        ePRIVATE,
    }
}
