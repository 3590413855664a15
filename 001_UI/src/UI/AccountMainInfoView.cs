/*
 * Shows the local account's name, level, XP toward the next level and VIP status, reading them
 * from Allevik.RcClient.Instance.Rc and the levelup table in StaticDb. OnEnable fills the texts,
 * subscribes to name changes and starts a loop that refreshes the VIP state every minute.
 * OnDisable stops that loop and removes the subscription, so the two must stay paired. As a deep
 * panel it receives its navigator in FadeIn, and later uses it to open the shop. It also shows or
 * hides a shared background CanvasGroup on fade in and fade out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MMO.Client.Unity.Allevik;
using UI.Navigation;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
	public class AccountMainInfoView : MonoBehaviour, UI.Navigation.IDeepPanelMember, ITransition
	{
		public Text m_accountName;
		public Text m_accountEmail;
		public Text m_accountLevel;
		public Text m_accountXpProgress;

		public Image m_accountTypeImage;
		public Text m_accountTypeName;
		public Button m_changeAccountTypeButton;

        public ChangeNameDlg m_changeNameDialogContent;

		public CanvasGroup m_deepPanelBackground;

        public CanvasGroup DeepPanelBackground
        {
            get { return m_deepPanelBackground; }
        }

		public UI.Navigation.INavigator Navigator
        {
            get; private set;
        }

		void OnEnable()
		{
			m_accountName.text = Core.Game.Instance.LocalizeString(Allevik.RcClient.Instance.Rc.UserName);
			m_accountEmail.text = "-";
			m_accountLevel.text = Allevik.RcClient.Instance.Rc.Level.ToString();
			m_accountXpProgress.text = String.Format("{0}/{1}", Allevik.RcClient.Instance.Rc.Xp, FindNextXpValue());
            
			StartCoroutine(UpdateVipStatus());
			Allevik.RcClient.Instance.Rc.OnUserNameChanged += OnChangePlayerName;
		}

        private void OnChangePlayerName()
        {
            m_accountName.text = Core.Game.Instance.LocalizeString(Allevik.RcClient.Instance.Rc.UserName);
        }

		/// <summary>
		/// Returns the xp threshold of the first levelup entry, in enumeration order, that is above
		/// Rc.Xp, or the last entry's threshold if none is above it. Example: thresholds 0, 100 and
		/// 250 with Xp 175 return 250, which OnEnable shows as 175/250.
		/// </summary>
		public int FindNextXpValue()
		{
			long lLevelKey = 1;
			foreach (KeyValuePair<long, StaticData.levelup> level in StaticDb.Instance.levelup)
			{
				lLevelKey = level.Key;
				if (Allevik.RcClient.Instance.Rc.Xp < level.Value.xp.Value)
					break;
			}
			return StaticDb.Instance.levelup[lLevelKey].xp.Value;
		}

		public void OnPushChangeName()
		{
            // Cancel listeners are cleared first so the button only closes this window, and Setup
            // then receives the same window.
            UIManager.Instance().ShowDialog<ChangeNameDlg>(m_changeNameDialogContent, LocalizedText.GetText("CHANGE_NAME.HEADER"),
                (content, window) =>
                    {
                        content.m_buttonCancel.onClick.RemoveAllListeners();
                        content.m_buttonCancel.onClick.AddListener(window.Close);
                        content.Setup(window);
                    });
            
		}

        /// <summary>
        /// Needs Navigator, which only FadeIn sets. The shop category is set before the panel
        /// opens.
        /// </summary>
        public void OnPushChangeAccountType()
        {
            ShopPanel.s_currentCategory = "account";
            Navigator.OpenPanel("shop");
        }

        void OnDisable()
        {
            StopAllCoroutines();
			Allevik.RcClient.Instance.Rc.OnUserNameChanged -= OnChangePlayerName;
        }

		private IEnumerator UpdateVipStatus()
        {
            while (true)
            {
                // Rechecked every 60 s so that VIP expiry shows while the panel stays open. VIP
                // gives a red image and hides the change-type button.
                bool isVip = Allevik.RcClient.Instance.Rc.VipExpires > DateTime.UtcNow;

                m_accountTypeName.text = isVip ? LocalizedText.GetText("ACCOUNT.VIP").ToUpper() : LocalizedText.GetText("ACCOUNT.STANDART").ToUpper();
                m_changeAccountTypeButton.gameObject.SetActive(!isVip);
                m_accountTypeImage.color = isVip ? Color.red : Color.white;

                yield return new WaitForSeconds(60);
            }
        }

        public void FadeInSameView()
        {

        }

        public void FadeIn(INavigator navigator, Transform previousPanel)
        {
            Navigator = navigator;
            m_deepPanelBackground.gameObject.SetActive(true);
            m_deepPanelBackground.alpha = 1;
            NavigationHelper.FadeIn(transform, previousPanel, m_deepPanelBackground.transform);
        }

        public void FadeOut()
        {
            m_deepPanelBackground.gameObject.SetActive(false);
            m_deepPanelBackground.alpha = 0;
            NavigationHelper.FadeOut(transform, m_deepPanelBackground.transform);
        }
	}
}
