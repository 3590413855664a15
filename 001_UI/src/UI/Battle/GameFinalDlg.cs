/*
 * Shows the end-of-battle result. Init fills the red and blue team lists with one row per player
 * and shows victory or defeat by comparing the local avatar's team with the winner. It also shows
 * a premium countdown or the basic account text based on VIP expiry. Wins are counted in a struct
 * saved through LocaleStorage, and reaching ten requests an achievement unlock. Exit passes the
 * player list to BattleUi.DumpEveryplay, may show an interstitial ad, bumps the battle counter,
 * ends the game and loads the hangar scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using MMO.Client.Unity.World.Rules;
using MMO.Client.Unity.Allevik;
using System;

namespace UI.Battle
{

	public class GameFinalDlg : MonoBehaviour
	{

		public Transform m_victory;
		public Transform m_defeat;
		public Transform m_redTeamList;
		public Transform m_blueTeamList;
		public TeamListElement m_teamListElementPref;
		public Button m_exit;
		public Text m_vipTimerText;
		public Text m_basicAccountText;
		
		[Serializable]
		private struct GameFinalData
		{
			public int m_winCount;
		}
		
		/// <summary>
		/// Static, so it keeps counting across scene loads for the life of the process; together
		/// with the check in OnExit, the first exit never shows an ad.
		/// </summary>
		private static int s_BattlesStartCount = 0;
		
		/// <summary>
		/// Each access loads a fresh copy, so changes persist only once saved back, as Init does
		/// after incrementing.
		/// </summary>
		private GameFinalData GameFinalStorage
		{
			get
			{
				return LocaleStorage.Instance.LoadStruct<GameFinalData>("GAME_FINALE_STORAGE");
			}
		}
		
		private List< PlayerInfo > m_arInfo;

		public void Init( int iWinnerTeam, List< PlayerInfo > info )
		{
			m_arInfo = info;

			string id = Core.Game.Instance.NetGame.Avatar.Id;

			foreach( PlayerInfo pi in info )
			{
				TeamListElement te = Instantiate( m_teamListElementPref );
				if(pi.Team == 1)
				{
					te.transform.SetParent(m_redTeamList, false);
				}
				else
				{
					te.transform.SetParent(m_blueTeamList, false);
				}
	
				te.Init( pi, id == pi.AvatarId );
	
			}

			m_victory.gameObject.SetActive( false );
			m_defeat.gameObject.SetActive( false );
			
			if( Core.Game.Instance.NetGame.Avatar.Team == iWinnerTeam)
			{
				m_victory.gameObject.SetActive( true );
				
				GameFinalData dat = GameFinalStorage;
				dat.m_winCount++;
				// The count keeps growing, so the unlock is requested on the tenth win and on
				// every later win while the service is connected.
				if(dat.m_winCount >= 10)
				{
					if (UM_GameServiceManager.Instance.IsConnected)
					{
						UM_GameServiceManager.Instance.UnlockAchievement("za_10_pobed");
					}
				}

				
				LocaleStorage.Instance.SaveStruct<GameFinalData>("GAME_FINALE_STORAGE", dat);
			}
			else
			{
				m_defeat.gameObject.SetActive( true );
			}
			
			m_exit.onClick.AddListener( OnExit );
			
			bool ifVipUser = Allevik.RcClient.Instance.Rc.VipExpires > DateTime.UtcNow;
			m_vipTimerText.gameObject.SetActive(ifVipUser);
			m_basicAccountText.gameObject.SetActive(!ifVipUser);
			
			if (ifVipUser)
			{
				StartCoroutine(UpdateVipTimer());
			}
		}
		
		private IEnumerator UpdateVipTimer()
		{
			m_vipTimerText.text = string.Empty;
			// Expiry is read once, and the loop then counts down locally, one second per pass;
			// 90061 s gives a day value of 01 and 01:01:01.
			int secondsLeft = (int)(Allevik.RcClient.Instance.Rc.VipExpires - DateTime.UtcNow).TotalSeconds;
			
			while (secondsLeft > 0)
			{
				TimeSpan time = new TimeSpan(TimeSpan.TicksPerSecond * secondsLeft);
				m_vipTimerText.text = string.Format("PREMIUM: {0} {1:D2} {2} {3:D2}:{4:D2}:{5:D2}", LocalizedText.GetText("LEFT").ToUpper(),
				                                    time.Days, LocalizedText.GetText("DAYS_SHORT"),
				                                    time.Hours, time.Minutes, time.Seconds);
				secondsLeft--;
				yield return new WaitForSeconds(1);
			}
		}
		
		void Start()
		{
		}
		
		void OnDestroy()
		{
			m_exit.onClick.RemoveAllListeners();
		}

		void OnExit()
		{
			BattleUi.DumpEveryplay( m_arInfo );
			
			s_BattlesStartCount++;
			
			if (!Utils.IAP.Instance.IsVipUser() || Allevik.RcClient.Instance.Rc.AccountId == 1)
			{
				if(s_BattlesStartCount > 1)
				{
					UM_AdManager.ShowInterstitialAd();
				}
			}

			StocksController.BattleCounter++;

			Core.Game.Instance.EndGame();
			UIManager.Instance().LoadScene( "MainHangar" );
		}
		
		void Update()
		{
		}
	}
}
