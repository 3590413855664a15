/*
 * Runs a shop dialog with two panels: one sells store boxes and one trades in-game money for gold.
 * OnEnable takes the shared IAP instance and fills the box price labels, and box purchases reuse
 * that instance. The no-argument handlers swap which panel and which switch button are visible.
 */
using UnityEngine;
using MMO.Common;
using MMO.Common.Operations;
using Allevik;
using MMO.Client.Unity.Allevik;
using MMO.Client.Unity.Operations;
using UnityEngine.UI;

namespace UI
{
	public class BuyCoinsDlg : MonoBehaviour
	{
		public Text m_smallPrice;
		public Text m_mediumPrice;
		public Text m_bigPrice;

		public Transform m_buyMoneyDlg;
		public Transform m_buyGoldsDlg;
		public Transform m_buyMoneyBtn;
		public Transform m_buyGoldsBtn;

		/// <summary>
		/// Holds the box amount of the last store purchase started here.
		/// </summary>
		int m_iCount;
		Utils.IAP m_inapp;

		public void OnPressExit()
		{
			gameObject.SetActive(false);
		}

		public void OnPressBuyMoney()
		{
			m_buyMoneyDlg.gameObject.SetActive(true);
			m_buyGoldsDlg.gameObject.SetActive(false);
			m_buyMoneyBtn.gameObject.SetActive(false);
			m_buyGoldsBtn.gameObject.SetActive(true);
		}

		public void OnPressBuyGold()
		{
			m_buyMoneyDlg.gameObject.SetActive(false);
			m_buyGoldsDlg.gameObject.SetActive(true);
			m_buyMoneyBtn.gameObject.SetActive(true);
			m_buyGoldsBtn.gameObject.SetActive(false);
		}

		public void OnPressBuyGold(int iCount)
		{
			GoogleAnalytics.Client.SendEventHit("InApp", "TryBuyCoins", "TryBuyCoins", iCount, false);
			// Each gold pack needs a minimum of money. Asking for 7500 gold with 600 money is
			// below the 650 floor, so the box panel opens and no request is sent.
			if(iCount == 2500 && RcClient.Instance.Rc.Money < 250)
			{
				OnPressBuyMoney();
				return;
			}

			if(iCount == 7500 && RcClient.Instance.Rc.Money < 650)
			{
				OnPressBuyMoney();
				return;
			}

			if(iCount == 25000 && RcClient.Instance.Rc.Money < 2000)
			{
				OnPressBuyMoney();
				return;
			}

			// The panel hides before the request goes out. The whole dialog closes only when the
			// response reports success.
			m_buyGoldsDlg.gameObject.SetActive(false);

			MMO.Client.Unity.Allevik.Rc.Instance.TryBuyGold(iCount, delegate(IOperationHandler handler, EOpRet retCode)
				{
					MMO.Client.Unity.Operations.Cl2Sv_BuyGolds.Handler h = handler as MMO.Client.Unity.Operations.Cl2Sv_BuyGolds.Handler;
					if(h.Response.m_bSuccess)
					{
						gameObject.SetActive(false);
					}
				});
		}

		public void OnPressBuyMoney(int iCount)
		{
			GoogleAnalytics.Client.SendEventHit("InApp", "TryBuyBoxes", "TryBuyBoxes", iCount, false);
			// Amounts of 1200 and 2500 pick the medium and big boxes. Any other amount buys the
			// small box, except 888, which buys nothing.
			string sign = "cube.smallbox";
			if(iCount == 1200)
			{
				sign = "cube.mediumbox";
			}
			if(iCount == 2500)
			{
				sign = "cube.bigbox";
			}
			if(iCount == 888)
			{
				return;
			}
			m_iCount = iCount;
			m_inapp.TryBuy(sign);

			gameObject.SetActive(false);
		}

		void OnEnable()
		{
			m_inapp = Utils.IAP.Instance;
			m_smallPrice.text = m_inapp.GetPriceStr("cube.smallbox");
			m_mediumPrice.text = m_inapp.GetPriceStr("cube.mediumbox");
			m_bigPrice.text = m_inapp.GetPriceStr("cube.bigbox");
		}
	}
}
