using UnityEngine;
using System;

namespace Utils
{
	public class InAppBilling
	{
		[Serializable]
		private struct BillingDataStorage
		{	
			public byte m_begginTransaction;
		};
       
		private static InAppBilling s_app = new InAppBilling();
		private static BillingDataStorage BillingData
		{
			get
			{
				return LocaleStorage.Instance.LoadStruct<BillingDataStorage>("BILLING_INFO_STORAGE");
			}
		}
		public static InAppBilling Instance
		{
			get
			{
				return s_app;
			}
		}
		public bool Inited
		{
			get
			{
				return UM_InAppPurchaseManager.Instance.IsInited;
			}
		}
		public System.Action<bool> OnInitComplite;

		protected InAppBilling()
		{
		}
		public void Init()
		{
			if(!UM_InAppPurchaseManager.Instance.IsInited)
			{
#if ((UNITY_ANDROID && !UNITY_EDITOR)||(UNITY_IPHONE && !UNITY_EDITOR))
				UM_InAppPurchaseManager.OnBillingConnectFinishedAction += OnBillingConnectFinishedAction;
				UM_InAppPurchaseManager.Instance.Init();
#endif
			}

		}

		public void OnTransactionComplite(InAppTransaction transaction)
		{
			if(transaction.success)
			{
				int price = 0;
				if(transaction.productId == "cube.smallbox" || transaction.productId == "ios.cube.smallbox")
				{
					price = 500;
				}
				if(transaction.productId == "cube.mediumbox" || transaction.productId == "ios.cube.mediumbox")
				{
					price = 1200;
				}
				if(transaction.productId == "cube.bigbox" || transaction.productId == "ios.cube.bigbox")
				{
					price = 2500;
				}
				Debug.Log("$$$$$$$$$$$$$  Rc.Instance.TryBuyMoney " + price.ToString());
				
				TransactionSafe ti = new TransactionSafe();
				ti.active = true; ti.productId = transaction.productId; ti.signature = transaction.signature; ti.orderId = transaction.orderId;
				TrueApi.Core.Instance.Save("tr", ti);
				MMO.Client.Unity.Allevik.Rc.Instance.TryBuyMoney(price, transaction.orderId, transaction.signature, 
				delegate (MMO.Common.IOperationHandler handler, MMO.Common.EOpRet retCode)
				                                                                    {
					MMO.Client.Unity.Operations.Cl2Sv_BuyGolds.Handler h = handler as MMO.Client.Unity.Operations.Cl2Sv_BuyGolds.Handler;
					if (h.Response.m_bSuccess)
					{
						this.Consume(transaction);
						TransactionSafe ti2 = new TransactionSafe();
						ti2.active = false;
						TrueApi.Core.Instance.Save("tr", ti2);
					}
				} );
			}
		}
		
		public void TryBuy(string id)
		{
			BillingDataStorage data = BillingData;
			data.m_begginTransaction = 1;
			LocaleStorage.Instance.SaveStruct<BillingDataStorage>("BILLING_INFO_STORAGE", data);
			UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction += OnPurchaseFlowFinishedAction;
			UM_InAppPurchaseManager.Instance.Purchase(id);
		}

		public static bool IsVipUser()
		{
			return AndroidInAppPurchaseManager.Instance.Inventory.Purchases.Count > 0;
		}

		public void ComplitePurchase(string id)
		{
			foreach (GooglePurchaseTemplate purchase in AndroidInAppPurchaseManager.Instance.Inventory.Purchases) 
			{
				if(purchase.SKU == id)
				{
					InAppTransaction transaction = new InAppTransaction();
					transaction.success = true;
					transaction.productId = id;
					transaction.signature = purchase.signature;
					transaction.orderId = purchase.orderId;
					OnTransactionComplite(transaction);
					break;
				}
			}
		}

		public void RestoreIfNeed()
		{
			BillingDataStorage data = BillingData;
			if(data.m_begginTransaction == 1)
			{
				RestorePushes();
				data.m_begginTransaction = 0;
				LocaleStorage.Instance.SaveStruct<BillingDataStorage>("BILLING_INFO_STORAGE", data);
			}
		}

		public bool IsProductPurchased(string id)
		{
			return UM_InAppPurchaseManager.Instance.IsProductPurchased(id);
		}

		public void RestorePushes()
		{
			UM_InAppPurchaseManager.Instance.RestorePurchases();
		}

		public void Consume(InAppTransaction transaction)
		{
			foreach (UM_InAppProduct product in UM_InAppPurchaseManager.Instance.InAppProducts) 
			{
				if(product.id == transaction.productId)
				{
					AndroidInAppPurchaseManager.Instance.Consume(product.AndroidTemplate.SKU);
					break;
				}
			}
		}

		public string GetPriceStr(string id)
		{
			UM_InAppProduct product = UM_InAppPurchaseManager.Instance.GetProductById(id);
			if(product == null) return "Buy";

			return product.LocalizedPrice;
		}
		
		private void OnPurchaseFlowFinishedAction (UM_PurchaseResult result) 
		{
			
			// no need to listen this event anymore
			UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction -= OnPurchaseFlowFinishedAction;
			
			if(result.isSuccess) 
			{
				InAppTransaction transaction = new InAppTransaction();
				transaction.success = result.isSuccess;
				transaction.productId = result.product.id;
				transaction.signature = result.Google_PurchaseInfo.signature;
				transaction.orderId = result.Google_PurchaseInfo.orderId;
				OnTransactionComplite(transaction);
				Debug.Log ("Product " + result.product.id + " purchase Success");
	
			} 
			else 
			{
				
				string error_str  = "ERROR: Product "+result.product.id  + " purchase Failed (" + result.ResponceCode.ToString() + " )";

				Debug.Log(error_str);
			}
		}

		private void OnBillingConnectFinishedAction (UM_BillingConnectionResult result) 
		{
			
			// no need to listen this event anymore
			UM_InAppPurchaseManager.OnBillingConnectFinishedAction -= OnBillingConnectFinishedAction;
			
			if(result.isSuccess) 
			{

				Debug.Log ("InAppBiling - Connected");

			} else {
				Debug.Log ("InAppBiling - Failed to connect");
			}
			if(OnInitComplite != null)
			{
				OnInitComplite(result.isSuccess);
			}
		}
	}
}
