// Plain stand-in of the lobby server's accounts and login, written for this project: accounts live
// in memory only. Each part of the lobby (Hangar, Upgrades, Shop, Social) adds what it keeps of an
// account in its own file.
using System;
using System.Collections.Generic;
using System.Linq;
using MMO.Common.Operations;

namespace Server
{
    public partial class Account
    {
        public int Id;
        public string Guid;
        public string DeviceId;
        public string Login;
        public string PasswordHash;
        public string Name;
        public string Token;
        public int Xp;
        public int Golds = 1000;
        public int Money = 10;
        public DateTime VipExpires = DateTime.UtcNow;
        public int PickedGifts;
        public Client Client;
    }

    public class Lobby
    {
        public readonly List<Account> Accounts = new List<Account>();

        public event Action<Account> LoggedIn;

        /// <summary>
        /// The values that the server tells clients that ask for them by name.
        /// </summary>
        public readonly Dictionary<string, object> Variables = new Dictionary<string, object>
        {
            { "max_tank_attack_speed", 100 },
            { "max_tank_damage", 100 },
            { "max_tank_health", 500 },
            { "max_tank_velocity", 10 },
            { "money_per_10_minutes", 2 },
        };

        public Lobby(Host host)
        {
            host.Handle<Login.Request, Login.Response>(EType.Login, Login);
            host.Handle<Cl2Rc_GetDailyBonus.Request, Cl2Rc_GetDailyBonus.Response>(EType.Cl2Rc_GetDailyBonus, GetDailyBonus);
            host.Handle<Cl2Rc_GetServerVariables.Request, Cl2Rc_GetServerVariables.Response>(EType.Cl2Rc_GetServerVariables, (client, request, response) =>
            {
                response.m_variables = new Dictionary<string, object>();
                foreach (var name in request.m_names ?? new string[0])
                {
                    object value;
                    if (Variables.TryGetValue(name, out value))
                        response.m_variables[name] = value;
                }
            });
        }

        public Account Find(int accountId)
        {
            return Accounts.Find(account => account.Id == accountId);
        }

        /// <summary>
        /// By login and password hash, where no account has both the login is refused; else by guid,
        /// else by device, where a new device gets a new account.
        /// </summary>
        private void Login(Client client, Login.Request request, Login.Response response)
        {
            if (request.m_protocolId != MMO.Common.Operations.Login.PROTOCOL_ID)
            {
                response.m_eLoginType = ELoginType.ePROTOCOL_ERROR;
                return;
            }

            Account account;
            if (!string.IsNullOrEmpty(request.m_login))
            {
                account = Accounts.Find(a => a.Login == request.m_login && a.PasswordHash == request.m_password);
                if (account == null)
                {
                    response.m_eLoginType = ELoginType.eNOT_FOUND_ACCOUNT;
                    return;
                }
            }
            else
            {
                account = Accounts.Find(a => !string.IsNullOrEmpty(request.m_guid) && a.Guid == request.m_guid)
                    ?? Accounts.Find(a => a.DeviceId == request.m_deviceId);
                if (account == null)
                    account = NewAccount(request.m_deviceId);
            }

            account.Token = System.Guid.NewGuid().ToString("N");
            account.Client = client;
            client.Account = account;

            response.m_eLoginType = ELoginType.eNORMAL;
            response.m_accountId = account.Id;
            response.m_accountType = account.AccountType;
            response.m_token = account.Token;
            response.m_guid = account.Guid;
            response.m_name = account.Name;
            response.m_xp = account.Xp;
            response.m_golds = account.Golds;
            response.m_money = account.Money;
            response.m_vipSeconds = (int)Math.Max(0, (account.VipExpires - DateTime.UtcNow).TotalSeconds);
            if (LoggedIn != null)
                LoggedIn(account);
        }

        /// <summary>
        /// An account that logs in with a login and password.
        /// </summary>
        public Account AddAccount(string login, string password)
        {
            var account = NewAccount(null);
            account.Login = login;
            account.PasswordHash = MMO.Common.Utils.String.Hash(password);
            return account;
        }

        public Account NewAccount(string deviceId)
        {
            var account = new Account { Id = Accounts.Count + 1, Guid = System.Guid.NewGuid().ToString("N"), DeviceId = deviceId };
            // A name not chosen yet begins with '?', as the client's ChangeNameDlg reads it.
            account.Name = "?player" + account.Id;
            Accounts.Add(account);
            return account;
        }

        /// <summary>
        /// The week's gifts, one a day: coins, then money on the last day.
        /// </summary>
        private void GetDailyBonus(Client client, Cl2Rc_GetDailyBonus.Request request, Cl2Rc_GetDailyBonus.Response response)
        {
            response.m_giftIds = new[] { 1, 2 };
            response.m_giftTypes = new[] { GiftType.coins, GiftType.money };
            response.m_giftNames = new[] { "GIFT.COINS", "GIFT.MONEY" };
            response.m_giftDescriptions = new[] { "GIFT.COINS.DESCRIPTION", "GIFT.MONEY.DESCRIPTION" };
            response.m_bonusGiftIds = Shop.DailyGiftIds;
            response.m_bonusCounts = Shop.DailyCounts;
            var account = client.Account;
            response.m_lastPickedGift = account != null ? account.PickedGifts : 0;
            response.m_secondsToPickup = account != null ? account.SecondsToPickup : 0;
        }
    }
}
