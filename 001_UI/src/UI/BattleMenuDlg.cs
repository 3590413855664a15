/*
 * In-battle menu with options, close and exit actions, plus a hidden triple click on
 * m_secretButton. That click slides m_secretTank in anchored x from minus its own width to
 * m_container's width over 1.5 seconds.
 */
using System;
using DG.Tweening;
using GoogleAnalytics;
using MMO.Client.Unity;
using UI.Battle;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Random = UnityEngine.Random;
using Time = UnityEngine.Time;

namespace UI
{
	public class BattleMenuDlg : MonoBehaviour
	{
		public BattleUi BattleUi { get; set; }

		public Button m_secretButton;
		public RectTransform m_container;
		public RectTransform m_secretTank;

		private int m_clickTimes = 0;
		private float m_clickTimeCurrent;
		private float m_clickTime = 0.5f;
		private float m_animationTime = 1.5f;

		void Awake()
		{
			m_secretButton.onClick.AddListener(OnSecretClick);
		}

		void Update()
		{
			m_clickTimeCurrent += Time.smoothDeltaTime;
		}

		/// <summary>
		/// The timer restarts only on the first click, so all three clicks must land within 0.5
		/// seconds of that first one. Clicks at 0, 0.2 and 0.4 seconds trigger DoSecret, while a
		/// click at 0.6 resets the count and does not count as a new first click.
		/// </summary>
		void OnSecretClick()
		{
		  if (m_clickTimes == 0)
		  {
		    m_clickTimeCurrent = 0;
		    m_clickTimes++;
		    return;
		  }

		  if (m_clickTimeCurrent >= m_clickTime)
		  {
		    m_clickTimeCurrent = 0;
		    m_clickTimes = 0;
				return;
		  }

		  m_clickTimes++;

		  if (m_clickTimes == 3)
		  {
		    m_clickTimeCurrent = 0;
		    m_clickTimes = 0;
		    DoSecret();
		  }
		}

		void DoSecret()
		{
		  m_secretTank.anchoredPosition = new Vector2(-m_secretTank.rect.width, m_secretTank.anchoredPosition.y );
		  Vector2 endPos = new Vector2(m_container.rect.width, m_secretTank.anchoredPosition.y );
		  m_secretTank.DOAnchorPos(endPos, m_animationTime).SetEase(Ease.InCubic);
		}

		public void OnShowOptionsDlg()
		{
			UIManager.Instance().ShowOptions();
		}

		public void OnPressOk()
		{
		  gameObject.SetActive(false);
		}

		public void OnPressExitGame()
		{
            GoogleAnalytics.Client.SendEventHit("Battle", "Exit", "Exit");
            if (BattleUi != null)		
		        BattleUi.DumpStats();
		    // The interstitial is shown to non-VIP users and always to account id 1, before the
		    // game is marked disconnected and the client disconnects.
		    if (!IAP.Instance.IsVipUser()  || Allevik.RcClient.Instance.Rc.AccountId == 1)
		        UM_AdManager.ShowInterstitialAd();
            Core.Game.Instance.NetGame.SetDisconnected(ExitGames.Client.Photon.StatusCode.Disconnect);
            Allevik.RcClient.Instance.Disconnect();
		}

  }
}
