// Plain stand-in of the lobby server's shop operations, written for this project: buying with the
// prices of the static data (refused when money is short), offers, starter packs, rewarded videos,
// the daily gift and the week xp event. A store purchase cannot be verified here, so it is refused.
using System;
using System.Collections.Generic;
using System.Linq;
using MMO.Common.NetData;
using MMO.Common.Operations;

namespace Server
{
    public partial class Account
    {
        public DateTime NextGiftPickup = DateTime.MinValue;

        public int SecondsToPickup
        {
            get { return (int)Math.Max(0, (NextGiftPickup - DateTime.UtcNow).TotalSeconds); }
        }
        /// <summary>
        /// When the account's starter pack offer ends; set when it is first asked for.
        /// </summary>
        public DateTime StarterPackOfferEnds = DateTime.MinValue;
        /// <summary>
        /// The rewarded-video tokens handed out and not yet finished, with their kind.
        /// </summary>
        public Dictionary<string, string> AdsTokens = new Dictionary<string, string>();
        /// <summary>
        /// The week's xp, and the place and reward of the week that ended last, told once.
        /// </summary>
        public int WeekXp;
        public int OldPosition;
        public int OldReward;
        /// <summary>
        /// The chain adverts watched to the end and not yet paid.
        /// </summary>
        public int ChainViews;
    }

    public class Shop
    {
        /// <summary>
        /// The gift of each day of the daily bonus and its count, as Lobby's GetDailyBonus tells
        /// them: gift 1 is coins, gift 2 money.
        /// </summary>
        public static readonly int[] DailyGiftIds = { 1, 1, 1, 1, 1, 1, 2 };
        public static readonly int[] DailyCounts = { 100, 200, 300, 400, 500, 600, 5 };

        /// <summary>
        /// The golds that a watched advert gift ("u") brings.
        /// </summary>
        public const int AdsGiftGolds = 100;

        /// <summary>
        /// The rewards of the week event's places 1 to 10: negative is money, positive golds.
        /// </summary>
        public static readonly int[] WeekRewards = { -500, -300, -200, -100, -50, 14400, 13560, 11245, 10150, 9899 };
        public const int WeekMaxXp = 100000;

        /// <summary>
        /// The week's length: a week, unless the command line gives week=SECONDS.
        /// </summary>
        public static TimeSpan WeekLength = TimeSpan.FromDays(7);
        private DateTime m_weekStart = DateTime.UtcNow;

        private readonly Host m_host;

        public Shop(Host host)
        {
            m_host = host;
            host.Handle<TryBuyVehicle.Request, TryBuyVehicle.Response>(EType.TryBuyVehicle, BuyVehicle);
            host.Handle<Cl2Sv_BuyGolds.Request, Cl2Sv_BuyGolds.Response>(EType.Cl2Sv_BuyGolds, BuyGolds);
            host.Handle<Cl2Rc_TryToBuyGood.Request, Cl2Rc_TryToBuyGood.Response>(EType.Cl2Rc_TryToBuyGood, BuyGood);
            host.Handle<Cl2Rc_GetActiveStocks.Request, Cl2Rc_GetActiveStocks.Response>(EType.Cl2Rc_GetActiveStocks, GetActiveStocks);
            host.Handle<Cl2Rc_TryToBuyStock.Request, Cl2Rc_TryToBuyStock.Response>(EType.Cl2Rc_TryToBuyStock, BuyStock);
            host.Handle<Cl2Rc_TryToGetStarterPack.Request, Cl2Rc_TryToGetStarterPack.Response>(EType.Cl2Rc_TryToGetStarterPack, GetStarterPack);
            host.Handle<Cl2Rc_TryToBuyStarterPack.Request, Cl2Rc_TryToBuyStarterPack.Response>(EType.Cl2Rc_TryToBuyStarterPack, (client, request, response) =>
            {
                // A store purchase: its receipt cannot be verified here.
                response.m_bSuccess = false;
                response.m_golds = client.Account.Golds;
                response.m_money = client.Account.Money;
            });
            host.Handle<Cl2Rc_StartRevardedAds.Request, Cl2Rc_StartRevardedAds.Response>(EType.Cl2Rc_StartRevardedAds, (client, request, response) =>
            {
                response.m_token = Guid.NewGuid().ToString("N");
                client.Account.AdsTokens[response.m_token] = request.m_type;
                response.m_bSuccess = true;
            });
            host.Handle<Cl2Rc_FinishRevardedAds.Request, Cl2Rc_FinishRevardedAds.Response>(EType.Cl2Rc_FinishRevardedAds, FinishRevardedAds);
            host.Handle<Cl2Rc_TryToGetChainAward.Request, Cl2Rc_TryToGetChainAward.Response>(EType.Cl2Rc_TryToGetChainAward, GetChainAward);
            host.Handle<Cl2Rc_TryToPickupDailyBonus.Request, Cl2Rc_TryToPickupDailyBonus.Response>(EType.Cl2Rc_TryToPickupDailyBonus, PickupDailyBonus);
            host.Handle<Cl2Rc_GetWeekEventData.Request, Cl2Rc_GetWeekEventData.Response>(EType.Cl2Rc_GetWeekEventData, GetWeekEventData);
            host.Lobby.LoggedIn += OfferSale;
            host.Lobby.LoggedIn += RestartGifts;
        }

        /// <summary>
        /// At each login, a sale of the first vehicle sold for money that the account does not own,
        /// which the sale room shows at its money price and buys with the sale's token.
        /// </summary>
        private static void OfferSale(Account account)
        {
            var vehicle = StaticDb.Instance.vehicle.Values.OrderBy(v => v.id.Value).FirstOrDefault(v => v.money_price.Value > 0 && account.Items.All(i => i.VehicleId != v.id.Value));
            if (vehicle != null)
                account.Client.Send(new Rc2Cl_StartSale(Guid.NewGuid().ToString("N"), vehicle.id.Value));
        }

        /// <summary>
        /// A vehicle for its money and gold prices, refused for one that the account owns; -1 asks
        /// for one that the account does not own and can pay for. With an order it is a store
        /// purchase, which is refused.
        /// </summary>
        private void BuyVehicle(Client client, TryBuyVehicle.Request request, TryBuyVehicle.Response response)
        {
            var account = client.Account;
            response.m_iGolds = account.Golds;
            response.m_iMoney = account.Money;

            int vehicleId = request.m_iVehicleId;
            if (vehicleId == -1)
            {
                var free = StaticDb.Instance.vehicle.Values.Where(v => account.Items.All(i => i.VehicleId != v.id.Value)
                    && account.Money >= v.money_price.Value && account.Golds >= v.gold_price.Value).ToList();
                if (free.Count == 0)
                    return;
                vehicleId = free[new Random().Next(free.Count)].id.Value;
            }

            StaticData.vehicle vehicle;
            if (!string.IsNullOrEmpty(request.m_strOrder) || !StaticDb.Instance.vehicle.TryGetValue(vehicleId, out vehicle))
                return;
            if (account.Money < vehicle.money_price.Value || account.Golds < vehicle.gold_price.Value
                || account.Items.Any(i => i.VehicleId == vehicleId))
                return;

            account.Money -= vehicle.money_price.Value;
            account.Golds -= vehicle.gold_price.Value;
            var item = account.AddVehicle(vehicleId, true);

            response.m_bSuccess = true;
            response.m_iGolds = account.Golds;
            response.m_iMoney = account.Money;
            response.m_iItemId = item.Id;
            response.m_iVehicleId = vehicleId;
            response.m_slot1_type = item.SlotTypes[0];
            response.m_slot1_count = item.SlotCounts[0];
            response.m_eqsetid = item.EquipmentSetId;
        }

        /// <summary>
        /// Golds for money at the price of the coins good of that count; money comes only from the
        /// store, which is refused.
        /// </summary>
        private void BuyGolds(Client client, Cl2Sv_BuyGolds.Request request, Cl2Sv_BuyGolds.Response response)
        {
            var account = client.Account;
            var good = StaticDb.Instance.goods.Values.FirstOrDefault(g => g.type.Value == "coins" && g.count.Value == request.m_golds);
            if (request.m_money == 0 && good != null && account.Money >= good.money_price.Value)
            {
                account.Money -= good.money_price.Value;
                account.Golds += good.count.Value;
                response.m_bSuccess = true;
            }
            response.m_golds = account.Golds;
            response.m_money = account.Money;
        }

        /// <summary>
        /// A good for money: days of VIP ("account") or coins. Store goods ("money") are refused,
        /// as is storage, which the client never buys.
        /// </summary>
        private void BuyGood(Client client, Cl2Rc_TryToBuyGood.Request request, Cl2Rc_TryToBuyGood.Response response)
        {
            var account = client.Account;
            StaticData.goods good;
            if (StaticDb.Instance.goods.TryGetValue(request.m_goodId, out good)
                && (good.type.Value == "account" || good.type.Value == "coins")
                && account.Money >= good.money_price.Value)
            {
                account.Money -= good.money_price.Value;
                if (good.type.Value == "account")
                    account.VipExpires = (account.VipExpires > DateTime.UtcNow ? account.VipExpires : DateTime.UtcNow).AddDays(good.count.Value);
                else
                    account.Golds += good.count.Value;
                response.m_success = true;
            }
            response.m_coins = account.Golds;
            response.m_money = account.Money;
            response.m_vipSeconds = (int)Math.Max(0, (account.VipExpires - DateTime.UtcNow).TotalSeconds);
        }

        /// <summary>
        /// The packs on offer to everyone (not the starter ones) until the end of the day.
        /// </summary>
        private void GetActiveStocks(Client client, Cl2Rc_GetActiveStocks.Request request, Cl2Rc_GetActiveStocks.Response response)
        {
            response.m_stocks = StaticDb.Instance.starter_pack.Values
                .Where(p => p.avaliable.Value > 0 && p.is_starter.Value <= 0)
                .Select(p => p.id.Value).ToArray();
            response.m_secondsLeft = (int)(DateTime.UtcNow.Date.AddDays(1) - DateTime.UtcNow).TotalSeconds;
        }

        /// <summary>
        /// An offered vehicle for its money price; refused for a vehicle the account owns.
        /// </summary>
        private void BuyStock(Client client, Cl2Rc_TryToBuyStock.Request request, Cl2Rc_TryToBuyStock.Response response)
        {
            var account = client.Account;
            response.m_stockId = request.m_stockId;
            StaticData.stocks stock;
            if (StaticDb.Instance.stocks.TryGetValue(request.m_stockId, out stock)
                && !stock.vehicle_id.IsNull
                && account.Items.All(i => i.VehicleId != stock.vehicle_id.Value)
                && account.Money >= stock.money_price.Value)
            {
                account.Money -= stock.money_price.Value;
                account.AddVehicle(stock.vehicle_id.Value, true);
                response.m_success = true;
            }
            response.m_money = account.Money;
            response.m_xp = account.Xp;
        }

        /// <summary>
        /// The starter pack offered to the account for two days from the first time it asks;
        /// -1 when there is none.
        /// </summary>
        private void GetStarterPack(Client client, Cl2Rc_TryToGetStarterPack.Request request, Cl2Rc_TryToGetStarterPack.Response response)
        {
            var account = client.Account;
            var pack = StaticDb.Instance.starter_pack.Values.FirstOrDefault(p => p.avaliable.Value > 0 && p.is_starter.Value > 0);
            if (account.StarterPackOfferEnds == DateTime.MinValue)
                account.StarterPackOfferEnds = DateTime.UtcNow.AddDays(2);

            int secondsLeft = (int)(account.StarterPackOfferEnds - DateTime.UtcNow).TotalSeconds;
            if (pack == null || secondsLeft <= 0)
            {
                response.m_starter_pack_id = -1;
                return;
            }
            response.m_starter_pack_id = pack.id.Value;
            response.m_seconds_left = secondsLeft;
        }

        /// <summary>
        /// A finished video of a known token: the advert gift ("u") brings golds.
        /// </summary>
        private void FinishRevardedAds(Client client, Cl2Rc_FinishRevardedAds.Request request, Cl2Rc_FinishRevardedAds.Response response)
        {
            var account = client.Account;
            string type;
            if (request.m_token != null && request.m_bFinished && account.AdsTokens.TryGetValue(request.m_token, out type))
            {
                account.AdsTokens.Remove(request.m_token);
                if (type == "u")
                    account.Golds += AdsGiftGolds;
                if (type == "chain")
                    account.ChainViews++;
                response.m_bSuccess = true;
            }
            response.m_golds = account.Golds;
        }

        /// <summary>
        /// Today's gift, once a day; the answer always tells the days taken, the time to the next
        /// pickup and the balances.
        /// </summary>
        private void PickupDailyBonus(Client client, Cl2Rc_TryToPickupDailyBonus.Request request, Cl2Rc_TryToPickupDailyBonus.Response response)
        {
            var account = client.Account;
            RestartGifts(account);
            if (account.PickedGifts >= DailyCounts.Length)
            {
                response.m_result = EPickupDailyResult.GET_ALL_GIFTS;
            }
            else if (DateTime.UtcNow < account.NextGiftPickup)
            {
                response.m_result = EPickupDailyResult.OLD_GIFT_TABLE;
            }
            else
            {
                int day = account.PickedGifts;
                if (DailyGiftIds[day] == 1)
                    account.Golds += DailyCounts[day];
                else
                    account.Money += DailyCounts[day];
                account.PickedGifts++;
                account.NextGiftPickup = DateTime.UtcNow.Date.AddDays(1);
                response.m_result = EPickupDailyResult.SUCCESS;
            }

            response.m_lastPickedGift = account.PickedGifts;
            response.m_secondsToPickup = account.SecondsToPickup;
            response.m_golds = account.Golds;
            response.m_money = account.Money;
        }

        /// <summary>
        /// The week's standing by xp among the server's accounts: the top ten (lowest first, as the
        /// client reverses them), the account's place and reward, and the xp of all against the
        /// event's goal, and once the place and reward of the week that ended last.
        /// </summary>
        private void GetWeekEventData(Client client, Cl2Rc_GetWeekEventData.Request request, Cl2Rc_GetWeekEventData.Response response)
        {
            var account = client.Account;
            EndWeek();
            response.m_oldPosition = account.OldPosition;
            response.m_oldReward = account.OldReward;
            account.OldPosition = account.OldReward = 0;
            var ranked = Ranked();
            var top = ranked.Take(WeekRewards.Length).Reverse().ToList();

            int position = ranked.IndexOf(account) + 1;
            response.m_selfPosition = position;
            response.m_selfXp = account.WeekXp;
            response.m_selfReward = position > 0 && position <= WeekRewards.Length ? WeekRewards[position - 1] : 0;
            response.m_currXpCount = Math.Min(WeekMaxXp, ranked.Sum(a => a.WeekXp));
            response.m_maxXpCount = WeekMaxXp;
            response.m_topXp = top.Select(a => a.WeekXp).ToArray();
            response.m_topNames = top.Select(a => a.Name).ToArray();
        }

        private List<Account> Ranked()
        {
            return m_host.Lobby.Accounts.Where(a => a.WeekXp > 0).OrderByDescending(a => a.WeekXp).ToList();
        }

        /// <summary>
        /// Once the week's length has passed: the top ten are paid their places' rewards, which
        /// they are told of once, and the week's xp starts again.
        /// </summary>
        private void EndWeek()
        {
            if (DateTime.UtcNow < m_weekStart + WeekLength)
                return;
            var ranked = Ranked();
            for (int i = 0; i < ranked.Count && i < WeekRewards.Length; ++i)
            {
                ranked[i].OldPosition = i + 1;
                ranked[i].OldReward = WeekRewards[i];
                if (WeekRewards[i] > 0)
                    ranked[i].Golds += WeekRewards[i];
                else
                    ranked[i].Money -= WeekRewards[i];
            }
            foreach (var account in m_host.Lobby.Accounts)
                account.WeekXp = 0;
            m_weekStart = DateTime.UtcNow;
        }

        /// <summary>
        /// After the last day the table starts over, once the next gift is due.
        /// </summary>
        private static void RestartGifts(Account account)
        {
            if (account.PickedGifts >= DailyCounts.Length && account.SecondsToPickup == 0)
                account.PickedGifts = 0;
        }

        /// <summary>
        /// A step of the ads chain, paid as its row tells for a chain advert watched to the end.
        /// </summary>
        private static void GetChainAward(Client client, Cl2Rc_TryToGetChainAward.Request request, Cl2Rc_TryToGetChainAward.Response response)
        {
            var account = client.Account;
            StaticData.ads_chain step;
            if (account.ChainViews > 0 && StaticDb.Instance.ads_chain.TryGetValue(request.m_chainId, out step))
            {
                account.ChainViews--;
                account.Golds += step.coins_reward.Value;
                account.Money += step.money_reward.Value;
                response.m_bSuccess = true;
            }
            response.m_golds = account.Golds;
            response.m_money = account.Money;
        }
    }
}
