/*
 * Runs the battle HUD. Start records the start time, sets a 30 fps target, shows the briefing,
 * subscribes to Core.Game events and starts two coroutines that sample ping and frame rate every
 * half second into accumulators. When the game ends, DumpStats turns those samples into averages
 * and extremes for Google Analytics, and ShowEndOfGame plays an explosion and a camera pan before
 * opening the final dialog. Everyplay recording is started and stopped here, and GameFinalDlg also
 * calls DumpEveryplay. OnDestroy removes the same subscriptions and ends any recording.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using MMO.Client.Unity.World.Rules;
using MMO.Client.Unity.Weapon;
using MMO.Client.Unity.Items;
using MMO.Client.Unity.World.Objects;

namespace UI.Battle
{
	public class BattleUi : MonoBehaviour
	{
		public GameFinalDlg m_finalDlgPref;
		public Button m_videorecordBtn;
		public Sprite m_recVideoSprite;
		public Transform m_brifingDlg;
		public RespTimeDlg m_respTimeCounter;
		public EmptyAmmoDlg emptyAmmoDialog;
		public EmptyAmmoFinalDlg emptyAmmoFinalDialog;
		public BattleMenuDlg m_battleMenu;
		public TeamListDlg m_teamListDlg;
		/// <summary>
		/// Two indicator objects for the team list button: index 0 is shown while the list is open,
		/// index 1 while it is closed.
		/// </summary>
		public Transform[] m_teamListStates;
		public Text m_textPing;
		public GameObject m_explosionEffect;

		private int m_iGoldsForEveryplay;
		private float m_fStartBattleTime;
		private int m_iAccumPing;
		private int m_iMaxPing;
		/// <summary>
		/// Sum of fps samples, each being 1 / deltaTime of a single frame truncated to an int.
		/// </summary>
		private int m_iAccumFps;
		private int m_iMinFps;

		public void OnPressBrifingExit()
		{
			m_brifingDlg.gameObject.SetActive( false );
		}

		public void OnShowBattleMenu()
		{
			m_battleMenu.BattleUi = this;
			m_battleMenu.gameObject.SetActive( true );
		}

		public void OnShowCommandsInfoDlg()
		{
			if(!m_teamListDlg.gameObject.activeInHierarchy)
			{
				m_teamListStates[ 0 ].gameObject.SetActive( true );
				m_teamListStates[ 1 ].gameObject.SetActive( false );
				m_teamListDlg.Show( true );
			}
			else
			{
				m_teamListStates[ 0 ].gameObject.SetActive( false );
				m_teamListStates[ 1 ].gameObject.SetActive( true );
				m_teamListDlg.Show( false );
			}
		}
		
		public void OnPressVideorecordBtn()
		{
			// Where Everyplay recording is unsupported the button does nothing. A second press
			// while recording goes through DumpEveryplay(null), so the clip gets zeroed stats
			// metadata.
			if(Everyplay.IsSupported() && Everyplay.IsRecordingSupported())
			{
				if(!Everyplay.IsRecording())
				{
					Everyplay.StartRecording();
					StartCoroutine( AnimateRecBtn() );
				}
				else
				{
					DumpEveryplay( null );
				}
			}
		}
		
		/// <summary>
		/// Alternates the button sprite every 0.5 s and checks IsRecording only after each full
		/// one-second cycle, so the blinking can outlast the recording by up to a second before the
		/// original sprite is restored.
		/// </summary>
		private IEnumerator AnimateRecBtn()
		{
			Sprite originalSprite = m_videorecordBtn.image.sprite;
			
			
			
			m_videorecordBtn.image.sprite = m_recVideoSprite;
			
			while( true )
			{
				yield return new WaitForSeconds( 0.5f );
				m_videorecordBtn.image.sprite = m_recVideoSprite;
				
				yield return new WaitForSeconds( 0.5f );
				m_videorecordBtn.image.sprite = originalSprite;
				
				if(!Everyplay.IsRecording())
				{
					break;
				}
			}
			m_videorecordBtn.image.sprite = originalSprite;
		}
		private void Start()
		{
			m_fStartBattleTime = Time.time;
			GoogleAnalytics.Client.SendEventHit("Battle", "Start", "Start", -1);

			Application.targetFrameRate = 30;

			m_brifingDlg.gameObject.SetActive( true );
			m_respTimeCounter.gameObject.SetActive( false );

			// Every handler added here is removed again in OnDestroy; otherwise the Core.Game
			// singleton would keep calling into this component after it is destroyed.
			Core.Game.Instance.OnGameEndResult += OnGameEndResult;
            Core.Game.Instance.OnLocalPlayerDeath += OnLocalPlayerDeath;
			Core.Game.Instance.OnLocalPlayerEmptyAmmo += OmLocalPlayerEmptyAmmo;
			Core.Game.Instance.OnLocalPlayerEmptyAmmoFinal += OmLocalPlayerEmptyAmmoFinal;
			Core.Game.Instance.OnConnectPlayer += OnConnectPlayer;
			// Both samplers start in the same frame with the same 0.5 s period, so their sample
			// counts match the battle-time formula in DumpStats.
			StartCoroutine(UpdatePingTime());
			StartCoroutine(UpdateFrameTime());
		}

		void OnLocalPlayerDeath()
		{ 
			m_respTimeCounter.gameObject.SetActive( true );
			m_respTimeCounter.ShowTimer( 10 );
		}
        void OmLocalPlayerEmptyAmmo()
		{
			emptyAmmoDialog.gameObject.SetActive( true );
        }
        void OmLocalPlayerEmptyAmmoFinal()
		{
			emptyAmmoFinalDialog.gameObject.SetActive( true );
        }

        private void OnDestroy()
        {
			Core.Game.Instance.OnConnectPlayer -= OnConnectPlayer;
			Core.Game.Instance.OnLocalPlayerDeath -= OnLocalPlayerDeath;
			Core.Game.Instance.OnLocalPlayerEmptyAmmo -= OmLocalPlayerEmptyAmmo;
			Core.Game.Instance.OnLocalPlayerEmptyAmmoFinal -= OmLocalPlayerEmptyAmmoFinal;

			Core.Game.Instance.OnGameEndResult -= OnGameEndResult;
			DumpEveryplay( null );
		}

        private void OnConnectPlayer(MMO.Client.Unity.Item item)
        {
			m_teamListDlg.OnConnectPlayer( item );
        }

		IEnumerator UpdateFrameTime()
		{
			// The first sample comes from the frame the coroutine starts in; with truncation, a
			// deltaTime of 0.034 s counts as 29.
			m_iAccumFps = (int)(1.0f / Time.deltaTime);
			m_iMinFps = m_iAccumFps;

			while( true )
			{
				yield return new WaitForSeconds( 0.5f );
				// Only the frame that ends each wait is measured, not an average over the half
				// second.
				int iFps = (int)(1.0f / Time.deltaTime);
				m_iAccumFps += iFps;
				if(iFps < m_iMinFps)
				{
					m_iMinFps = iFps;
				}
			}
		}
		
		IEnumerator UpdatePingTime()
		{
			// This starting sample is added to the sum too, so the sum holds one more sample than
			// the number of half seconds elapsed.
			m_iMaxPing = Core.Game.Instance.NetGame.PingTime;
			m_iAccumPing = Core.Game.Instance.NetGame.PingTime;

			while( true )
			{
				yield return new WaitForSeconds( 0.5f );
				m_textPing.text = "Ping: " + Core.Game.Instance.NetGame.PingTime.ToString() + "ms | Fps:" + (int)(1.0f / Time.deltaTime) ;
				m_iAccumPing += Core.Game.Instance.NetGame.PingTime;
				if( Core.Game.Instance.NetGame.PingTime > m_iMaxPing )
				{
					m_iMaxPing = Core.Game.Instance.NetGame.PingTime;
				}
			}
		}

		public void DumpStats()
		{
			float fBattleTime = Time.time - m_fStartBattleTime;
			// Ping is sampled every 0.5 s, so samples ≈ battle seconds × 2; e.g. 300 samples over
			// 150 s at 80 ms give 24000 / (150 × 2) = 80, the per-sample mean.
			// Battle time of zero would divide by zero.
			float fAveragePing = m_iAccumPing / (fBattleTime * 2.0f);
			// Same sampling rule as ping; UpdateFrameTime starts with UpdatePingTime in Start.
			float fAverageFps = m_iAccumFps / (fBattleTime * 2.0f);

			GoogleAnalytics.Client.SendEventHit("Battle", "Length", "Length", (int)fBattleTime);
			GoogleAnalytics.Client.SendEventHit("Battle", "AveragePing", "AveragePing", (int)fAveragePing);
			GoogleAnalytics.Client.SendEventHit("Battle", "MaxPing", "MaxPing", m_iMaxPing);
			GoogleAnalytics.Client.SendEventHit("Battle", "AverageFps", "AverageFps", (int)fAverageFps);
			GoogleAnalytics.Client.SendEventHit("Battle", "MinFps", "MinFps", m_iMinFps);
		}

		public static void DumpEveryplay( List< PlayerInfo > arInfo )
		{
			// Zeroes are written first, so a null list, or one without the local avatar, still
			// leaves score, golds, kills and death at 0.
			Everyplay.SetMetadata("score", 0);
			Everyplay.SetMetadata("golds", 0);
			Everyplay.SetMetadata("kills", 0);
			Everyplay.SetMetadata("death", 0);

			if(arInfo != null)
			{
				string id = Core.Game.Instance.NetGame.Avatar.Id;
				foreach( PlayerInfo info in arInfo )
				{
					if( info.AvatarId == id )
					{
						Everyplay.SetMetadata("score", info.Xp);
						Everyplay.SetMetadata("golds", info.Golds);
						Everyplay.SetMetadata("kills", info.Kills);
						Everyplay.SetMetadata("death", info.Deads);	
						break;
					}
				}
			}
		
			// Level metadata and the sharing modal are set only when a recording was actually
			// stopped here.
			if(Everyplay.IsRecording())
			{
				Everyplay.StopRecording();
				Everyplay.SetMetadata("level", Core.Game.Instance.Rules.Map.m_name);
				Everyplay.ShowSharingModal();
			}

		}

		void OnGameEndResult( int iWinnerTeam, List< PlayerInfo > arInfo )
		{
			GoogleAnalytics.Client.SendEventHit("Battle", "End", "End", -1);
			DumpStats();

			StartCoroutine(ShowEndOfGame(iWinnerTeam, arInfo));
		}

		IEnumerator ShowEndOfGame( int iWinnerTeam, List< PlayerInfo > arInfo)
		{
			yield return null;

			var destroyBase = FindObjectOfType<Rules.DestroyBase>();
			// GameFinalDlg treats team 1 as red, so a winner above 1 targets the red flag and
			// winner 1 targets the blue flag.
			var destroyableBase = iWinnerTeam > 1 ? destroyBase.m_redFlag : destroyBase.m_blueFlag;


			Object effect = Instantiate(m_explosionEffect, destroyableBase.transform.position + new Vector3(0.0f, 6.3f, 0.0f), Quaternion.identity); 
            Destroy(effect, 120); 

			var gameCamera = FindObjectOfType<GameCamera>();

			var player = FindObjectOfType<LevelObjects.Player>();
			player.enabled = false;

			var startPosition = gameCamera.transform.position;
			// The target keeps the camera's height and sits 15 units toward negative x from the
			// flag.
			var endPosition = new Vector3(destroyableBase.transform.position.x - 15f, gameCamera.transform.position.y, destroyableBase.transform.position.z);

			// With the camera yawed to 270 degrees, the offset equals height × tan of its x Euler
			// angle. At height 20 and angle 45, proportion is 20 / 0.707 ≈ 28.3, offset is 0.707 ×
			// 28.3 = 20, and the target x shifts by 20 − 12.5 = 7.5.
			if (Mathf.Approximately(Camera.main.transform.rotation.eulerAngles.y, 270))
			{
				float cameraRotation = 90f - Camera.main.transform.rotation.eulerAngles.x;
				float proportion = gameCamera.transform.position.y / Mathf.Sin(cameraRotation * Mathf.Deg2Rad);
				float offset = Mathf.Cos(cameraRotation * Mathf.Deg2Rad) * proportion;
				endPosition.x += offset - 12.5f;
			}

			const float cameraMoveTime = 1.533f;
			float time = 0;
			// Pans over about 1.533 s of smoothed frame time; Clamp01 keeps the interpolation from
			// passing endPosition.
			while (time <= cameraMoveTime)
			{
				var lerpValue = Mathf.Clamp01(time / cameraMoveTime);
				Camera.main.transform.position = Vector3.Lerp(startPosition, endPosition, lerpValue);
				time += Time.smoothDeltaTime;
				yield return null;
			}



			yield return new WaitForSeconds(3.5f);

			GameFinalDlg finalDlg = Instantiate( m_finalDlgPref );
			finalDlg.transform.SetParent(transform, false);
			finalDlg.Init( iWinnerTeam, arInfo );

		}
	}
}
