/*
 * Decides when to show the week-event reward dialog. It tries once after requesting fresh event
 * data on enable, and once the event object exists after Start. m_showing allows at most one
 * dialog per component lifetime.
 */
using Assets.Scripts.UI;
using Core;
using Allevik;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Rating
{
	public class WeekEventRewardDialogController : MonoBehaviour
	{
		public WeekEventRewardDialog m_rewardDlgPrefab;

		private bool m_showing;

		private void OnEnable()
		{
			MMO.Client.Unity.Operations.Cl2Rc_GetWeekEventData.SendRequest(RcClient.Instance.Rc, (h, ret) =>
			{
				// The reply can arrive after this component is destroyed.
				if (this.IsNULL())
				{
					return;
				}
				TryToShowRewardDialog();
			});
		}

		private System.Collections.IEnumerator Start()
		{
			yield return null;

			while(true)
			{
				// Polls every 0.1 seconds until the event data is present.
				if (RcClient.Instance.Rc.WeekXpEvent == null)
					yield return new WaitForSeconds(0.1f);
				else
					break;
			}

			TryToShowRewardDialog();
		}

		private void TryToShowRewardDialog()
		{
			if (m_showing)
				return;

			if (RcClient.Instance.Rc.WeekXpEvent == null)
				return;

			if (RcClient.Instance.Rc.WeekXpEvent.OldReward != 0)
			{
				UIManager.Instance().ShowDialog(m_rewardDlgPrefab, string.Empty, (dialog, window) =>
					dialog.Setup(window));

				m_showing = true;
			}
		}
	}
}
