/*
 * Shows one vehicle on sale and buys it. Start takes the pending sale from the shared Rc instance
 * and clears it there, so it is used once. When none is pending, it falls back to vehicle 42 with
 * an empty token. OnPressBuy checks both prices against the player's funds, then either opens the
 * money dialog or sends the purchase with the sale token.
 */
using UnityEngine;
using LevelObjects;
using MMO.Common.Operations;
using MMO.Common;
using Allevik;
using UnityEngine.UI;
using MMO.Client.Unity.Operations;
using MMO.Client.Unity.Allevik;

namespace UI
{
	public class SaleRoomScreen : MonoBehaviour
	{
		public Transform m_tankPivot;
		public Text m_price;
		public Transform m_buyMoneyDlgPref;
		SalesInfo m_saleInfo;
		TankView m_view;
		
		public void OnPressExit()
		{
			UIManager.Instance().LoadScene("MainHangar");
		}
		
		public void OnPressBuy()
		{
			GoogleAnalytics.Client.SendEventHit("SaleRoom", "PressBuy", "PressBuy", -1, false);
			
			if(StaticDb.Instance.vehicle[m_saleInfo.vehicleId].money_price > RcClient.Instance.Rc.Money
			   || StaticDb.Instance.vehicle[m_saleInfo.vehicleId].gold_price > RcClient.Instance.Rc.Golds)
			{
				Transform go = Instantiate(m_buyMoneyDlgPref);
				// Passing false keeps the prefab's local layout under this screen.
				go.SetParent(transform, false);
				return;
			}
			
			RcClient.Instance.Rc.TryBuyVehicle(m_saleInfo.vehicleId, string.Empty, string.Empty, m_saleInfo.token, delegate(IOperationHandler handler, EOpRet retCode)
				{
					MMO.Client.Unity.Operations.TryBuyVehicle.Handler h = handler as MMO.Client.Unity.Operations.TryBuyVehicle.Handler;
					if (h.Response.m_bSuccess) {
						
					}
					// Returns to the hangar whether or not the purchase succeeded.
					UIManager.Instance ().LoadScene ("MainHangar");
				});
		}
		
		void OnDestroy()
		{
		}
		
		void Start()
		{
			m_saleInfo = MMO.Client.Unity.Allevik.Rc.Instance.SalesInfo;
			
			MMO.Client.Unity.Allevik.Rc.Instance.SalesInfo = null;
			if (m_saleInfo == null)
			{
				m_saleInfo = new SalesInfo();
				m_saleInfo.token = string.Empty;
				m_saleInfo.vehicleId = 42;
			}
			
			m_view = Factory.Instance.InstanceTankView(m_saleInfo.vehicleId, m_tankPivot);
			m_view.EnableParticles(false);
			
			// The label shows the money price. The gold price is checked only in OnPressBuy.
			m_price.text = StaticDb.Instance.vehicle[m_saleInfo.vehicleId].money_price.ToString();
		}
	}
}
