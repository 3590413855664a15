/*
 * Plays a gift-opening sequence. OnPressOpen starts the animation and a coroutine that shows the
 * amount, applies it to the gold balance, then shows the close button. OnEnable restores the
 * closed state.
 */
using UnityEngine;
using System.Collections;
using LevelObjects;
using UnityEngine.UI;

namespace UI
{
	public class RewardDlg : MonoBehaviour
	{
		public Animator m_giftAnimation;
		public Button m_openBtn;
		public Transform m_openEffect;
		public Text m_goldsCount;
		public Button m_closeDlgBtn;

		public void OnPressOpen()
		{
			m_openBtn.gameObject.SetActive(false);
			m_giftAnimation.SetTrigger("open");
			StartCoroutine(AnimateGiftOpen());
		}

		IEnumerator AnimateGiftOpen()
		{
			yield return new WaitForSeconds(1.1f);
			m_giftAnimation.gameObject.SetActive(false);
			m_openEffect.gameObject.SetActive(true);
			// Gift holds the new gold total, so the label shows the gain. A gift of 150 with 100
			// gold shows 50.
			m_goldsCount.text = (Core.Game.Instance.Gift - Allevik.RcClient.Instance.Rc.Golds).ToString();

			yield return new WaitForSeconds(0.2f);
			Allevik.RcClient.Instance.Rc.Golds = Core.Game.Instance.Gift;
			// Clearing Gift after applying it keeps the gift from being granted twice.
			Core.Game.Instance.Gift = 0;

			yield return new WaitForSeconds(0.8f);
			m_closeDlgBtn.gameObject.SetActive(true);
		}

		void OnEnable()
		{
			m_giftAnimation.gameObject.SetActive(true);
			m_openEffect.gameObject.SetActive(false);
			m_closeDlgBtn.gameObject.SetActive(false);
			m_openBtn.gameObject.SetActive(true);
			m_giftAnimation.ResetTrigger("open");
		}

		void Update()
		{
		}
	}
}
