/*
 * Week XP event views. PlayerWeekEventInfo renders one row, showing "--" for a place or XP of zero
 * or below, and chooses the coin or money panel by the sign of the reward.
 * WeekEventController.Show fills the progress bar, the local player's row, and a top list built
 * from TopPlayers in reverse order with fixed rewards by row. It also wires the close button to
 * the modal window.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UI.Extensions;
using Core;
using Allevik;

namespace UI
{
	public class PlayerWeekEventInfo : MonoBehaviour
	{
		public Text m_place;
		public Text m_name;
		public Text m_exp;

		public Transform m_coinsContainer;
		public Transform m_moneyContainer;

		public Text m_coinsValue;
		public Text m_moneyValue;

		public void SetData(int place, string name, int exp, int reward)
		{
			m_place.text = place > 0 ? string.Format("{0}.", place) : "--";
			m_name.text = name;
			m_exp.text = exp > 0 ? exp.ToString() : "--";
		
			// Zero counts as a coin reward; both texts show the magnitude, so -300 shows 300 in
			// the money panel.
			var isRewardCoins = reward >= 0;

			m_coinsContainer.gameObject.SetActive(isRewardCoins);
			m_moneyContainer.gameObject.SetActive(!isRewardCoins);
		
			m_coinsValue.text = Mathf.Abs(reward).ToString();
			m_moneyValue.text = Mathf.Abs(reward).ToString();
		}
	}

	public class WeekEventController : MonoBehaviour
	{
		public Button m_closeButton;

		private ModalWindow m_modalWindow;

		public Transform m_playerContainer;
		public PlayerWeekEventInfo m_playerInfoPrefab;

		public Image m_progressFill;
		public Text m_progressText;

		public Transform m_topContainer;

		/// <summary>
		/// Fixed rewards by row index in the top list; the first five are negative and so display
		/// in the money panel.
		/// </summary>
		private readonly List<int> m_rewards = new List<int>()
		{
			-500,
			-300,
			-200,
			-100,
			-50,
			14400,
			13560,
			11245,
			10150,
			9899
		};

		public void Show(ModalWindow modalWindow)
		{
			m_modalWindow = modalWindow;

			var weekEvent = RcClient.Instance.Rc.WeekXpEvent;

			m_progressText.text = weekEvent.CurrXpCount + " / " + weekEvent.MaxXpCount;
			m_progressFill.fillAmount = (float)weekEvent.CurrXpCount / (float)weekEvent.MaxXpCount;

			m_playerContainer.ClearContainer();
			m_playerContainer.AddToContainer(m_playerInfoPrefab, info =>
				info.SetData(weekEvent.SelfPosition, Game.Instance.LocalizeString(RcClient.Instance.Rc.UserName), weekEvent.SelfXp, weekEvent.SelfReward));

			var topPlayers = new List<KeyValuePair<int, string>>();
			// Rows come out in reverse order; each key is used as the XP and each value as the
			// name.
			foreach (var item in weekEvent.TopPlayers.Reverse())
			{
				topPlayers.Add(item);
			}

			m_topContainer.ClearContainer();
			m_topContainer.FillContainer(topPlayers, m_playerInfoPrefab, (data, view, index) =>
				view.SetData(index + 1, Game.Instance.LocalizeString(data.Value), data.Key, m_rewards[index]));

			// Clearing the listeners first keeps repeated Show calls from stacking close handlers.
			m_closeButton.onClick.RemoveAllListeners();
			m_closeButton.onClick.AddListener(m_modalWindow.Close);
		}
	}
}
