/*
 * Registers consumable products with Unity Purchasing, starts purchases, checks their receipts and
 * passes each valid one to the game server. The store confirms a purchase only after the server
 * reports success. Init builds the catalog from the fixed gold-pack ids and from every starter
 * pack in StaticDb that is still offered, then starts the asynchronous store setup. The store
 * answers through OnInitialized or OnInitializeFailed, which keep the controller and raise
 * onInitComplite. After TryBuy, the store calls ProcessPurchase, which validates the receipt and
 * hands each entry to OnTransactionComplite. The transaction is left pending until a server
 * callback calls ConfirmPendingPurchase. All callers share the one instance returned by Instance.
 */
using System;
using System.Collections.Generic;
using Facebook.MiniJSON;
using MMO.Client.Unity;
using MMO.Client.Unity.Operations;
using MMO.Common;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.UI;
using Application = UnityEngine.Application;
using Debug = UnityEngine.Debug;

/// <summary>
/// контроллер для работы с магазином покупок
/// </summary>
namespace Utils
{
    public class IAP : IStoreListener
    {
        /// <summary>
        /// Each id is registered in Init as both the product id and the store-specific id on both
        /// stores; OnTransactionComplite matches purchases against string literals, not these
        /// fields.
        /// </summary>
        public readonly string GOLDS_PACK_BIG    = "cube.bigbox";
        public readonly string GOLDS_PACK_MEDIUM = "cube.mediumbox";
        public readonly string GOLDS_PACK_SMALL  = "cube.smallbox";

        public readonly string STARTER_PACK = "starter_pack";

        /// <summary>
        /// Called with true from OnInitialized or false from OnInitializeFailed, so subscribers
        /// learn the outcome of Init exactly once per initialization.
        /// </summary>
        public Action<bool>                  onInitComplite;
        /// <summary>
        /// Called with the server operation handler only after the server has accepted a purchase
        /// and the store transaction has been confirmed.
        /// </summary>
        public Action<IOperationHandler> onOperationComplete;

        /// <summary>
        /// Both stay null until OnInitialized runs; IsInitialized requires both, and every purchase
        /// or price call depends on m_controller.
        /// </summary>
        private IStoreController   m_controller;
        private IExtensionProvider m_extensions;

        private static IAP s_instance      = null;
        /// <summary>
        /// Creates the instance on first access and returns the same object afterwards, so the
        /// store listener and its callbacks live on one object.
        /// </summary>
        public static  IAP Instance => s_instance = s_instance ?? new IAP();

        public bool Inited { get; private set; }
        /// <summary>
        /// TryBuy sets this to true just before handing the product to the store.
        /// </summary>
        public bool InTransaction {
            get;
            private set;
        }

        /// <summary>
        /// StaticDb must already be loaded, because the starter-pack loop reads it; TryBuy and
        /// price lookups only work after the asynchronous initialization started here has
        /// succeeded.
        /// </summary>
        public void Init()
        {
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            // The same string is given for Google Play and the Apple App Store, so both stores are
            // expected to know the product under an identical id.
            builder.AddProduct(GOLDS_PACK_BIG, ProductType.Consumable
                , new IDs
                  {
                      {GOLDS_PACK_BIG, "GooglePlay"},
                      {GOLDS_PACK_BIG, "AppleAppStore"}
                  });
            builder.AddProduct(GOLDS_PACK_MEDIUM, ProductType.Consumable
                , new IDs
                  {
                      {GOLDS_PACK_MEDIUM, "GooglePlay"},
                      {GOLDS_PACK_MEDIUM, "AppleAppStore"}
                  });
            builder.AddProduct(GOLDS_PACK_SMALL, ProductType.Consumable
                , new IDs
                  {
                      {GOLDS_PACK_SMALL, "GooglePlay"},
                      {GOLDS_PACK_SMALL, "AppleAppStore"}
                  });
            builder.AddProduct(STARTER_PACK, ProductType.Consumable
                , new IDs
                  {
                      {STARTER_PACK, "GooglePlay"},
                      {STARTER_PACK, "AppleAppStore"}
                  });

            // Starter packs whose avaliable value is zero or negative are left out of the catalog,
            // so WithID cannot find them later and TryBuy only logs a failure for them.
            foreach (var pair in StaticDb.Instance.starter_pack)
            {
                if (pair.Value.avaliable.Value <= 0)
                {
                    continue;
                }

                builder.AddProduct(pair.Value.inapp_id.Value, ProductType.Consumable
                    , new IDs
                      {
                          {pair.Value.inapp_id.Value, "GooglePlay"},
                          {pair.Value.inapp_id.Value, "AppleAppStore"}
                      });
            }

            // Returns at once; the result comes back later through OnInitialized or
            // OnInitializeFailed on this object.
            UnityPurchasing.Initialize(this, builder);
        }

        /// <summary>
        /// Does nothing but log when the store is not ready, when the id is unknown or when the
        /// product is not purchasable. Otherwise the result arrives later through ProcessPurchase
        /// or OnPurchaseFailed.
        /// </summary>
        public void TryBuy(string productId)
        {
            if (!IsInitialized())
            {
                Debug.Log("BuyProductID FAIL. Not initialized.");
                return;
            }

            var product = m_controller.products.WithID(productId);
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                InTransaction = true;
                m_controller.InitiatePurchase(product);
            }
            else
            {
                Debug.Log(
                    "BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }

        public bool IsInitialized()
        {
            return m_controller != null && m_extensions != null;
        }

        /// <summary>
        /// Stores the controller and extensions that the store hands over; from here on
        /// IsInitialized is true and prices and purchases work.
        /// </summary>
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            m_controller = controller;
            m_extensions = extensions;
            Inited       = true;

            if (onInitComplite != null)
            {
                onInitComplite(true);
            }
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Inited = false;
            if (onInitComplite != null)
            {
                onInitComplite(false);
            }
        }

        /// <summary>
        /// Failed or cancelled purchases trigger no action and no callback to subscribers.
        /// </summary>
        public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
        {
        }

        /// <summary>
        /// Scans the catalog linearly for a matching definition id and returns an empty string when
        /// there is none. Call it only after initialization, because m_controller is read here
        /// without a null check.
        /// </summary>
        public string GetPrice(string productId)
        {
            foreach (var el in m_controller.products.all)
            {
                if (el.definition.id == productId)
                {
                    return el.metadata.localizedPriceString;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Performs the same lookup as GetPrice, but returns an empty string before the store is
        /// ready, so UI can call it at any time.
        /// </summary>
        public string GetPriceStr(string inApp)
        {
            if (m_controller == null)
            {
                return string.Empty;
            }

            if (m_controller.products == null)
            {
                return string.Empty;
            }

            foreach (var el in m_controller.products.all)
            {
                if (el.definition.id == inApp)
                {
                    return el.metadata.localizedPriceString;
                }
            }

            return string.Empty;
        }

        public void CompliteAllPurchase()
        {

        }

        /// <summary>
        /// Validates the receipt locally, then returns Pending for a valid receipt, so the store
        /// keeps the transaction open until a server callback confirms it. Unity Purchasing
        /// delivers unconfirmed purchases to ProcessPurchase again on a later initialization. An
        /// invalid receipt returns Complete, which closes the transaction without granting
        /// anything.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            Debug.Log("ProcessPurchase - " + e.purchasedProduct.definition.id);
            bool        validPurchase = true;
            // The validator is built on each call from the store data and the bundle identifier,
            // so a receipt issued for another app identifier fails validation.
            var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.bundleIdentifier);
            try
            {
                var result = validator.Validate(e.purchasedProduct.receipt);
                // Validate can return several receipt entries. Each entry calls
                // OnTransactionComplite and sends its own server request.
                foreach (var p in result)
                {
                    Debug.Log(p.productID);
                    Debug.Log(p.purchaseDate);
                    Debug.Log(p.transactionID);
                    OnTransactionComplite(e, p);
                }
            }
            catch (IAPSecurityException)
            {
                Debug.Log("Invalid receipt, not unlocking content");
                validPurchase = false;
                // Writes 0 under the "inapp" key and flushes PlayerPrefs at once, so the value
                // survives even if the app is closed right after.
                PlayerPrefs.SetInt("inapp", 0);
                PlayerPrefs.Save();
            }

            if (!validPurchase)
            {
                return PurchaseProcessingResult.Complete;
            }

            Debug.Log("ProcessPurchase - return Pending");
            return PurchaseProcessingResult.Pending;
        }

        /// <summary>
        /// Returns true once any server-accepted purchase has stored 1 under this key in
        /// OnTransactionComplite; the value persists across sessions through PlayerPrefs.
        /// </summary>
        public bool IsVipUser()
        {
            return PlayerPrefs.GetInt("impecxcc", 0) == 1;
        }

        /// <summary>
        /// The store receipt is JSON whose "Payload" string is itself JSON with "json" (purchase
        /// data) and "signature" entries. A failed parse at either level throws
        /// InvalidReceiptDataException, and a missing key throws from the dictionary indexer.
        /// </summary>
        private void ParseGooglePlayReceipt(string receipt, out string purchaseData, out string dataSignature)
        {
            var deserializedReceipt = (Dictionary<string, object>) Json.Deserialize(receipt);

            if (deserializedReceipt == null)
            {
                throw new InvalidReceiptDataException();
            }

            var deserializedPayload = (string) deserializedReceipt["Payload"];

            if (deserializedPayload == null)
            {
                throw new InvalidReceiptDataException();
            }

            var deserializedPayloadContent = (Dictionary<string, object>) Json.Deserialize(deserializedPayload);

            if (deserializedPayloadContent == null)
            {
                throw new InvalidReceiptDataException();
            }

            purchaseData  = (string) deserializedPayloadContent["json"];
            dataSignature = (string) deserializedPayloadContent["signature"];
        }

        public void OnTransactionComplite(PurchaseEventArgs e, IPurchaseReceipt receipt)
        {
            // The gold amount is chosen by product id, for example "cube.mediumbox" gives 1200. An
            // id that matches no branch leaves gold at 0, and starter packs bypass this amount
            // because they use their own request below.
            int gold = 0;
            if (e.purchasedProduct.definition.id == "cube.smallbox" ||
                e.purchasedProduct.definition.id == "ios.cube.smallbox")
            {
                gold = 500;
            }

            if (e.purchasedProduct.definition.id == "cube.mediumbox" ||
                e.purchasedProduct.definition.id == "ios.cube.mediumbox")
            {
                gold = 1200;
            }

            if (e.purchasedProduct.definition.id == "cube.bigbox" ||
                e.purchasedProduct.definition.id == "ios.cube.bigbox")
            {
                gold = 2500;
            }

            if (e.purchasedProduct.definition.id == "cube.ultrabox")
            {
                gold = 10000;
            }

            if (e.purchasedProduct.definition.id == "starter_pack")
            {
                gold = 777;
            }
            
            string purchaseToken = string.Empty;
            string transactionID = string.Empty;

            // Only a Google Play receipt provides a purchase token and a transaction id; for any
            // other receipt type both remain empty strings.
            var googlePlayReceipt = receipt as GooglePlayReceipt;
            if (googlePlayReceipt != null)
            {
                purchaseToken = googlePlayReceipt.purchaseToken;
                transactionID = googlePlayReceipt.transactionID;
            }
            // A null transaction id from a Google Play receipt is replaced by a fixed marker, so
            // the request never carries null; an empty id is passed on unchanged.
            if (transactionID == null)
            {
                transactionID = "#AAAFC";
            }
            

            // Looks for the first starter pack whose inapp_id equals the receipt's product id; a
            // match sends the starter-pack request instead of the gold request.
            StaticData.starter_pack starterPack = null;
            foreach (var entry in StaticDb.Instance.starter_pack)
            {
                if (entry.Value.inapp_id.Value == receipt.productID)
                {
                    starterPack = entry.Value;
                    break;
                }
            }

            if (starterPack != null)
            {
                Debug.Log("||| BUY!!! -------- " + starterPack.id.Value + ", " + transactionID + ", "
                          + receipt.productID + " |||");
                // The server callback acts only on success: it confirms the store transaction,
                // sets the flag that IsVipUser reads and notifies subscribers. On failure nothing
                // is done and the purchase stays pending in the store.
                Cl2Rc_TryToBuyStarterPack.SendRequest(Allevik.RcClient.Instance.Rc, starterPack.id.Value, transactionID, purchaseToken
                    , (handler, ret) =>
                      {
                          Cl2Rc_TryToBuyStarterPack.Handler starterPackHandler
                              = handler as Cl2Rc_TryToBuyStarterPack.Handler;

                          Debug.Log("starterPackHandler.Response.m_bSuccess: "
                                    + starterPackHandler.Response.m_bSuccess);
                          if (starterPackHandler.Response.m_bSuccess)
                          {
                              m_controller.ConfirmPendingPurchase(e.purchasedProduct);
                              PlayerPrefs.SetInt("impecxcc", 1);
                              PlayerPrefs.Save();
                              if (onOperationComplete != null)
                              {
                                  onOperationComplete(handler);
                              }
                          }
                      }
                    );
                // Returning here ensures a starter pack never also triggers the gold purchase
                // below.
                return;
            }

            // Sends the gold amount, transaction id and token to the server; everything after this
            // happens only in the callback.
            MMO.Client.Unity.Allevik.Rc.Instance.TryBuyMoney(gold, transactionID, purchaseToken, (handler, retCode) =>
                                                                        {
                                                                            Cl2Sv_BuyGolds.Handler buyGoldsHandler
                                                                                = handler as Cl2Sv_BuyGolds.Handler;

                                                                            if (buyGoldsHandler.Response.m_bSuccess)
                                                                            {
                                                                                // The transaction is confirmed only after the server
                                                                                // has credited the gold; otherwise the store keeps
                                                                                // it pending and delivers it again later.
                                                                                m_controller.ConfirmPendingPurchase(e
                                                                                    .purchasedProduct);
                                                                                PlayerPrefs.SetInt("impecxcc", 1);
                                                                                PlayerPrefs.Save();
                                                                                
                                                                                if (onOperationComplete != null)
                                                                                {
                                                                                    onOperationComplete(handler);
                                                                                }

                                                                                
                                                                                // Runs after the confirmation and the subscriber
                                                                                // callback, so an exception from receipt parsing or
                                                                                // analytics cannot undo them. The transaction is
                                                                                // reported to Unity Analytics with the store id,
                                                                                // localized price, currency and the extracted
                                                                                // purchase data and signature.
                                                                                string purchaseData = string.Empty;
                                                                                string dataSignature = string.Empty;
                                                                                ParseGooglePlayReceipt(e.purchasedProduct.receipt, out purchaseData, out dataSignature);
                                                                                
                                                                                Analytics.Transaction(e.purchasedProduct.definition.storeSpecificId, e.purchasedProduct.metadata.localizedPrice, e.purchasedProduct.metadata.isoCurrencyCode, purchaseData, dataSignature);
                                                                            }
                                                                        });
        }
    }
}
