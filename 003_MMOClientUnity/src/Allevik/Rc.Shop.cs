using System;
using System.Collections.Generic;
using MMO.Common;
using MMO.Common.NetData;
using MMO.Common.Operations;

namespace MMO.Client.Unity.Allevik
{
    /// <summary>
    /// The shop part of the account: buying golds, money and vehicles, the sale offered by the
    /// server, starter packs, rewarded videos, the daily gift and the week xp event.
    /// </summary>
    public partial class Rc
    {
        /// <summary>
        /// The last sale that the server offered; the sale room takes it and clears it.
        /// </summary>
        public SalesInfo SalesInfo { get; set; }
        /// <summary>
        /// Null until the server has sent the week event once.
        /// </summary>
        public WeekXpEvent WeekXpEvent { get; private set; }

        public event Action OnStarterPackHasBeenBought;

        partial void RegisterShopOperations(OperationsManager opManager)
        {
            opManager.Register(new Operations.Cl2Rc_GetActiveStocks());
            opManager.Register(new Operations.Cl2Rc_TryToBuyGood());
            opManager.Register(new Operations.Cl2Rc_TryToBuyStock());
            opManager.Register(new Operations.Cl2Rc_TryToGetStarterPack());
            opManager.Register(new Operations.Cl2Rc_TryToBuyStarterPack());
            opManager.Register(new Operations.Cl2Sv_BuyGolds());
            opManager.Register(new Operations.Cl2Rc_StartRevardedAds());
            opManager.Register(new Operations.Cl2Rc_FinishRevardedAds());
            opManager.Register(new Operations.Cl2Rc_TryToGetChainAward());
            opManager.Register(new Operations.Cl2Rc_TryToPickupDailyBonus());
            opManager.Register(new Operations.Cl2Rc_GetWeekEventData());
        }

        partial void OnRc2Cl_StartSale(Rc2Cl_StartSale data)
        {
            SalesInfo = new SalesInfo { token = data.m_saleToken, vehicleId = data.m_vehicleId };
        }

        /// <summary>
        /// Buys the given count of golds with money.
        /// </summary>
        public Operations.Cl2Sv_BuyGolds.Handler TryBuyGold(int count, Action<IOperationHandler, EOpRet> callback)
        {
            return Operations.Cl2Sv_BuyGolds.SendRequest(this, count, 0, string.Empty, string.Empty, callback);
        }

        /// <summary>
        /// Hands a store purchase of money to the server, which grants it once the purchase is
        /// verified.
        /// </summary>
        public Operations.Cl2Sv_BuyGolds.Handler TryBuyMoney(int amount, string orderId, string signature, Action<IOperationHandler, EOpRet> callback)
        {
            return Operations.Cl2Sv_BuyGolds.SendRequest(this, 0, amount, orderId, signature, callback);
        }

        /// <summary>
        /// Buys a vehicle (-1: one that the server picks), at a sale's price where the token
        /// names one.
        /// </summary>
        public Operations.TryBuyVehicle.Handler TryBuyVehicle(int vehicleId, string order, string signature, string saleToken, Action<IOperationHandler, EOpRet> callback)
        {
            return Operations.TryBuyVehicle.SendRequest(this, vehicleId, order, signature, saleToken, callback);
        }

        public void OnStarterPackBought(int golds, int money)
        {
            Golds = golds;
            Money = money;
            if (OnStarterPackHasBeenBought != null)
                OnStarterPackHasBeenBought();
        }

        /// <summary>
        /// After a pickup of the daily gift: the days taken, the time of the next pickup and the
        /// balances, as the server tells them.
        /// </summary>
        public void OnPickupDailyBonus(Cl2Rc_TryToPickupDailyBonus.Response response)
        {
            LastPickedGift = response.m_lastPickedGift;
            AvaliablePickupGiftTime = DateTime.UtcNow.AddSeconds(response.m_secondsToPickup);
            Golds = response.m_golds;
            Money = response.m_money;
        }

        public void OnWeekEventData(Cl2Rc_GetWeekEventData.Response response)
        {
            // Xp and name in the server's order, lowest first; players of equal xp keep a row each.
            var topPlayers = new KeyValuePair<int, string>[response.m_topXp.Length];
            for (int i = 0; i < response.m_topXp.Length; ++i)
                topPlayers[i] = new KeyValuePair<int, string>(response.m_topXp[i], response.m_topNames[i]);

            WeekXpEvent = new WeekXpEvent
            {
                SelfPosition = response.m_selfPosition,
                SelfXp = response.m_selfXp,
                SelfReward = response.m_selfReward,
                CurrXpCount = response.m_currXpCount,
                MaxXpCount = response.m_maxXpCount,
                OldReward = response.m_oldReward,
                OldPosition = response.m_oldPosition,
                TopPlayers = topPlayers
            };
        }
    }
}
