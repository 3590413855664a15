/*
 * Shows the weekly XP event: the top three players, the local player's position, progress, and a
 * pending reward from the last event. Start hides the reward dialog and polls every 0.1 s until
 * Rc.WeekXpEvent exists before filling the view. OnEnable requests fresh event data, and its reply
 * refills the view. When the event carries a nonzero OldReward, UpdateData shows the reward,
 * stores it in iReward and zeroes it on the event. Closing the dialog then credits it, with
 * positive values going to Golds and negative ones to Money.
 */
using System.Linq;
using MMO.Client.Unity.Operations;
using MMO.Common;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
namespace UI
{
	public class WeekEventView : MonoBehaviour
	{
		public Text m_firstPlace;
		public Text m_secondPlace;
		public Text m_thirdPlace;
		public Text m_selfPosition;
		public Image m_progress;
		public Transform m_rewardDlg;
		public Text m_oldPlace;
		public Text m_oldRewardMoney;
		public Text m_oldRewardGolds;

		/// <summary>
		/// Reward taken from the last event by UpdateData. Positive means golds, negative means
		/// money, and 0 means nothing to claim. Example: 50 adds 50 Golds, and -200 adds 200 Money.
		/// </summary>
		private int iReward;

	    IEnumerator Start()
	    {
            
            m_rewardDlg.gameObject.SetActive(false);
            yield return null;
            while (true)
	        {
                if (Allevik.RcClient.Instance.Rc.WeekXpEvent == null)
                {
                    yield return new WaitForSeconds(0.1f);
                }
                else
                {
                    break;
                }
	        }
            UpdateData();
	    }

		public void OnPressCloseRewardDlg()
		{
			if (iReward != 0)
			{
				if (iReward > 0)
				{
					Allevik.RcClient.Instance.Rc.Golds += iReward;
				}
				else
				{
					Allevik.RcClient.Instance.Rc.Money += -iReward;
				}
			}
			m_rewardDlg.gameObject.SetActive(false);
		}

		private void UpdateData()
		{
			if (gameObject == null)
				return;
            m_firstPlace.text = "1. ---";
            m_secondPlace.text = "2. ---";
            m_thirdPlace.text = "3. ---";
			int iCount = 0;
			// TopPlayers is walked in reverse order. The first three entries fill the place labels
			// and the loop stops after the third, leaving "---" for any place without an entry.
			foreach (KeyValuePair<int, string> pair in Allevik.RcClient.Instance.Rc.WeekXpEvent.TopPlayers.Reverse())
			{
				iCount++;
				if (iCount == 1)
				{
					m_firstPlace.text = "1. " + pair.Value;
				}
				if (iCount == 2)
				{
					m_secondPlace.text = "2. " + pair.Value;
				}
				if (iCount == 3)
				{
					m_thirdPlace.text = "3. " + pair.Value;
				}
				if (iCount > 2)
				{
					break;
				}
			}
		    if (Allevik.RcClient.Instance.Rc.WeekXpEvent.SelfPosition > 0)
		    {
                m_selfPosition.text = LocalizedText.GetText("LABLE_SELF_POSITION") + " " + Allevik.RcClient.Instance.Rc.WeekXpEvent.SelfPosition.ToString();
		    }
		    else
		    {
                m_selfPosition.text = LocalizedText.GetText("LABLE_SELF_POSITION") + " --- ";
		    }
			
			// Ratio of CurrXpCount to MaxXpCount. For example, 300 of 1200 fills a quarter of the
			// bar.
			m_progress.fillAmount = (float)Allevik.RcClient.Instance.Rc.WeekXpEvent.CurrXpCount / (float)Allevik.RcClient.Instance.Rc.WeekXpEvent.MaxXpCount;

			if (Allevik.RcClient.Instance.Rc.WeekXpEvent.OldReward != 0)
			{
				iReward = Allevik.RcClient.Instance.Rc.WeekXpEvent.OldReward;
				m_oldRewardMoney.gameObject.SetActive(Allevik.RcClient.Instance.Rc.WeekXpEvent.OldReward < 0);
				m_oldRewardGolds.gameObject.SetActive(Allevik.RcClient.Instance.Rc.WeekXpEvent.OldReward > 0);
				if (Allevik.RcClient.Instance.Rc.WeekXpEvent.OldReward > 0)
				{
					m_oldRewardGolds.text = Allevik.RcClient.Instance.Rc.WeekXpEvent.OldReward.ToString();
				}
				else
				{
					m_oldRewardMoney.text = (-Allevik.RcClient.Instance.Rc.WeekXpEvent.OldReward).ToString();
				}
				m_oldPlace.text = Allevik.RcClient.Instance.Rc.WeekXpEvent.OldPosition.ToString();
				// Zeroing OldReward and OldPosition on the event keeps the reward dialog from
				// opening again on the next refresh.
				Allevik.RcClient.Instance.Rc.WeekXpEvent.OldReward = 0;
				Allevik.RcClient.Instance.Rc.WeekXpEvent.OldPosition = 0;
				m_rewardDlg.gameObject.SetActive(true);
			}
		}
		void OnEnable()
		{
			Cl2Rc_GetWeekEventData.SendRequest(Allevik.RcClient.Instance.Rc,
			(h, ret)=> {
				// Skips the refresh when GameObjectUtils.IsNULL reports this view as gone.
				if (GameObjectUtils.IsNULL(this))
					return;
				UpdateData();
			} );
		}
	}
}
