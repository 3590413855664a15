namespace MMO.Common.NetData
{
    /// <summary>
    /// Event types, sent as a byte under ParameterKey.Type; the same on the client and the servers.
    /// </summary>
    public enum EDataType : byte
    {
        // Game server
        ItemSubscribed = 1,
        ItemUnsubscribed,
        ItemDestroyed,
        Move,
        LookToPoint,
        ChangeState,
        Teleport,
        Properties,
        PropertiesChanged,
        SceneObjectReplication,
        SceneObjectEvent,
        CreateInteractor,
        DestroyInteractor,
        GameEnd,
        Sv2Cl_DamagedTargets,
        Sv2Cl_SpentMoney,
        WorldExited,
        NewObjectInVisibleArea,

        // Lobby server
        Rc2Cl_AddFriendRequest = 40,
        Rc2Cl_ChangeFriendState,
        Rc2Cl_ChangeGroupState,
        Rc2Cl_ChangeItemUpgrade,
        Rc2Cl_ChatMessage,
        Rc2Cl_GroupRequest,
        Rc2Cl_JoinGame,
        Rc2Cl_StartSale,
        Rc2Cl_TaskUpdate,
        Rc2Cmd_Message,
        Rc2Sv_CreateWorld,
    }
}
