namespace UI
{
    public enum ELanguage : byte
    {
        NOT_INITED,
        RU,
        EN,
        PL
    }

    /// <summary>
    /// Why the start screen was last reloaded.
    /// </summary>
    public enum EError
    {
        NONE,
        PG_DISCONNECT
    }
}
