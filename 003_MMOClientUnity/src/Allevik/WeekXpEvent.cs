using System.Collections.Generic;

namespace MMO.Client.Unity.Allevik
{
	/// <summary>
	/// Week XP ranking data for the local player plus the top list.
	/// </summary>
	public class WeekXpEvent
	{
		public int SelfPosition { get; set; }
		public int SelfXp { get; set; }
		public int SelfReward { get; set; }
		public int LastRequestTime { get; set; }
		public int CurrXpCount { get; set; }
		public int MaxXpCount { get; set; }
		public int OldReward { get; set; }
		public int OldPosition { get; set; }

		/// <summary>
		/// В этом массиве лежат данные по возрастанию опыта: ключ - опыт игрока в топе, значенине - его имя
		/// </summary>
		public KeyValuePair<int, string>[] TopPlayers { get; set; }
	}
}
