/*
 * Shows the player's week XP progress and their own result row, then pays out the pending reward
 * when the dialog closes. Setup reads the event data, keeps the old reward locally and clears it
 * on the event, so OnPressCloseRewardDlg credits it exactly once.
 */
using Core;
using MMO.Client.Unity.Operations;
using Allevik;
using UI.Extensions;
using UnityEngine;
using MMO.Client.Unity.Allevik;
using UnityEngine.UI;

namespace UI.Rating
{
	public class WeekEventRewardDialog : MonoBehaviour
	{
		public PlayerWeekEventInfo m_playerInfoPrefab;
		public Transform m_playerContainer;

		public Text m_progressText;
		public Image m_progressFill;

		private int m_reward;

		private ModalWindow m_modalWindow;

		public void Setup(ModalWindow modalWindow)
		{
			m_modalWindow = modalWindow;

			var weekEvent = RcClient.Instance.Rc.WeekXpEvent;

			m_progressText.text = RcClient.Instance.Rc.WeekXpEvent.CurrXpCount.ToString() + " / " +
																  RcClient.Instance.Rc.WeekXpEvent.MaxXpCount.ToString();
			// The fill is current over maximum as floats; for example, 250 of 1000 gives 0.25.
			m_progressFill.fillAmount = (float)RcClient.Instance.Rc.WeekXpEvent.CurrXpCount / (float)RcClient.Instance.Rc.WeekXpEvent.MaxXpCount;

			m_playerContainer.ClearContainer();
			m_playerContainer.AddToContainer(m_playerInfoPrefab, info =>
				info.SetData(weekEvent.SelfPosition, Game.Instance.LocalizeString(Allevik.RcClient.Instance.Rc.UserName),
							  weekEvent.SelfXp, weekEvent.SelfReward));

			// Zeroing the stored reward stops the controller from offering this dialog again.
			m_reward = weekEvent.OldReward;
			RcClient.Instance.Rc.WeekXpEvent.OldReward = 0;
			RcClient.Instance.Rc.WeekXpEvent.OldPosition = 0;
		}

		public void OnPressCloseRewardDlg()
		{
			if (m_reward != 0)
			{
				// The sign picks the currency: a positive reward adds to Golds, and a negative one
				// adds its magnitude to Money, so -300 gives 300 Money.
				if (m_reward > 0)
	                RcClient.Instance.Rc.Golds += m_reward;
		            else
	                RcClient.Instance.Rc.Money += -m_reward;
			}

			m_modalWindow.Close();
		}
	}
}
