// Plain stand-in of the lobby server's accounting at a battle's end, written for this project: the
// week's xp, the rewards of the levels reached and a step of each open task.
using System.Linq;
using MMO.Common.NetData;

namespace Server
{
    public partial class Account
    {
        /// <summary>
        /// After a battle whose xp is already added to Xp: the rewards of each level that it reached
        /// are paid, and added to the battle's golds and money; each open task of the day counts a
        /// step, which the client is told of.
        /// </summary>
        public void EndBattle(int xp, ref int golds, ref int money)
        {
            WeekXp += xp;
            foreach (var level in StaticDb.Instance.levelup.Values.Where(l => l.xp.Value > Xp - xp && l.xp.Value <= Xp))
            {
                golds += level.coins_reward.Value;
                money += level.money_reward.Value;
                Golds += level.coins_reward.Value;
                Money += level.money_reward.Value;
            }
            foreach (var id in Tasks.Keys.Where(id => !DoneTasks.Contains(id)).ToList())
            {
                Tasks[id]++;
                if (Client != null)
                    Client.Send(new Rc2Cl_TaskUpdate(id, Tasks[id]));
            }
        }
    }
}
