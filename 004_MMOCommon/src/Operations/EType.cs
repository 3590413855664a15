namespace MMO.Common.Operations
{
    /// <summary>
    /// Operation codes: one per operation class, the same on the client and on the servers. Sent
    /// as the byte code of a request, so the values must not change once a server speaks them.
    /// </summary>
    public enum EType : byte
    {
        // Game server
        EnterToWorld = 1,
        ExitWorld,
        Move,
        LookToPoint,
        TryAttack,
        CreateExplosion,
        GetProperties,
        TryPickUp,
        Cl2Sv_CheatsDetected,
        Cl2Sv_TryToRespawn,
        Cl2Sv_ChangeAiState,
        Cl2Sv_TryToChangeVehicle,

        // Lobby server
        Login = 40,
        GameRequest,
        TryBuyVehicle,
        Sv2Rc_GameResult,
        Cl2Sv_BuyGolds,
        Cl2Rc_GetActiveStocks,
        Cl2Rc_TryToBuyGood,
        Cl2Rc_TryToBuyStock,
        Cl2Rc_TryAddFriend,
        Cl2Rc_AddFriendSuccess,
        Cl2Rc_RemoveFriend,
        Cl2Rc_FindFriend,
        Cl2Rc_GetUserInfo,
        Cl2Rc_ChatMessage,
        Cl2Rc_ChatState,
        Cl2Rc_TryAddToGroup,
        Cl2Rc_AddToGroupSuccess,
        Cl2Rc_GroupAction,
        Cl2Rc_GetDailyBonus,
        Cl2Rc_TryToPickupDailyBonus,
        Cl2Rc_GetWeekEventData,
        Cl2Rc_GetServerVariables,
        Cl2Rc_GetEquipmentSlots,
        Cl2Rc_TryBuyEquipment,
        Cl2Rc_TryToBuySlot,
        Cl2Rc_TryToChangeSlot,
        Cl2Rc_TryToRefreshEquipments,
        Cl2Rc_TryToRefreshItems,
        Cl2Rc_TryStartUpgrade,
        Cl2Rc_TryEndUpgrade,
        Cl2Rc_TryChangeName,
        Cl2Rc_TryMigrate,
        Cl2Rc_TryToRefreshTasks,
        Cl2Rc_TryToFinishTask,
        Cl2Rc_StartRevardedAds,
        Cl2Rc_FinishRevardedAds,
        Cl2Rc_TryToGetChainAward,
        Cl2Rc_TryToGetStarterPack,
        Cl2Rc_TryToBuyStarterPack,
    }
}
