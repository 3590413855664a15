/*
 * Fills one scoreboard row from a PlayerInfo: the name is localized through Core.Game using the AI
 * flag, and kills, deaths, golds, money and xp are shown as text. For the selected row, which
 * GameFinalDlg marks for the local avatar, it also sends each stat to Google Analytics and shows
 * the highlight.
 */
using UnityEngine;
using UnityEngine.UI;
using MMO.Client.Unity.World.Rules;

namespace UI.Battle
{
	public class TeamListElement : MonoBehaviour
	{
		public Text m_name;
		public Text m_kills;
		public Text m_death;
		public Text m_golds;
		public Text m_money;
		public Text m_xp;
		public Transform m_selected;
		public void Init( PlayerInfo info, bool bSelected )
		{
			if(bSelected)
			{
				GoogleAnalytics.Client.SendEventHit("Battle", "EndStats", "Kills", info.Kills, false);
				GoogleAnalytics.Client.SendEventHit("Battle", "EndStats", "Deads", info.Deads, false);
				GoogleAnalytics.Client.SendEventHit("Battle", "EndStats", "Golds", info.Golds, false);
				GoogleAnalytics.Client.SendEventHit("Battle", "EndStats", "Money", info.Money, false);
				GoogleAnalytics.Client.SendEventHit("Battle", "EndStats", "Xp", info.Xp, false);
			}
			
			m_name.text 	= Core.Game.Instance.LocalizeString( info.Name, info.IsAi );
			m_kills.text 	= info.Kills.ToString();
			m_death.text 	= info.Deads.ToString();
			m_golds.text 	= info.Golds.ToString();
			m_money.text 	= info.Money.ToString();
			m_xp.text 		= info.Xp.ToString();

			m_selected.gameObject.SetActive( bSelected );
		}

		void Start()
		{
		}

		void Update()
		{
		}
	}

}
