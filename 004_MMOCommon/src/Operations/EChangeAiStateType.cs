namespace MMO.Common.Operations
{
    public enum EChangeAiStateType : byte
    {
        /// <summary>
        /// Byte-backed; names whether the AI state change is on the server side or the client side.
        /// </summary>
        eSERVER = 0,
        eCLIENT = 1,
        /// <summary>
        /// Stops (value 0) or resumes (value 1) an AI tank's movement.
        /// </summary>
        Run = 2
    }
}
