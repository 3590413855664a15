// Plain stand-in of the lobby server's accounting at a battle's end, written for this project: the
// week's xp, the reward of a new level and a step of each open task.
using System.Linq;
using MMO.Common.NetData;

namespace Server
{
    public partial class Account
    {
        /// <summary>
        /// After a battle whose xp is already added to Xp: where the level rose, the new level's
        /// rewards (as the level-up notice shows them) are paid and added to the battle's golds and
        /// money; each open task of the day counts a step, which the client is told of.
        /// </summary>
        public void EndBattle(int xp, ref int golds, ref int money)
        {
            WeekXp += xp;
            StaticData.levelup level;
            if (Level != MMO.Client.Unity.Allevik.Rc.Xp2Level(Xp - xp) && StaticDb.Instance.levelup.TryGetValue(Level, out level))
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
