/*
 * Shows one vehicle stock offer with its sprite, description and money price, and lets the player
 * buy it or go to the stocks category of the shop. SetView stores the stock id, modal window and
 * navigator that both buttons use, so it must have run first.
 */
using LevelObjects;
using MMO.Client.Unity.Operations;
using MMO.Common;
using Allevik;
using UI.Navigation;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class VehicleStockView : MonoBehaviour
    {
        public Image m_vehicle;
        public Text m_description;
        public Text m_priceText;

        int m_stockId;

        ModalWindow m_modalWindow;
        INavigator m_navigator;

        public void SetView(int stockId, ModalWindow modalWindow, INavigator navigator)
        {
            // An unknown stock id, or a stock without a vehicle, leaves the view and the stored
            // fields unchanged.
            if (!StaticDb.Instance.stocks.ContainsKey(stockId))
                return;

            var stockData = StaticDb.Instance.stocks[stockId];
            if (stockData.vehicle_id.IsNull)
                return;
            var vehicleData = StaticDb.Instance.vehicle[stockData.vehicle_id.Value];
            m_vehicle.sprite = Factory.Instance.GetVehicleSprite(vehicleData);
            m_description.text = LocalizedText.GetText(stockData.description.Value);
            m_priceText.text = stockData.money_price.Value.ToString();

            m_stockId = stockId;
            m_modalWindow = modalWindow;
            m_navigator = navigator;
        }
        

        public void OnShowAllStocks()
        {
            m_modalWindow.Close();
            // Set before OpenPanel, so the category is already in place when the shop opens.
            ShopPanel.s_currentCategory = "stocks";
            m_navigator.OpenPanel("shop");
        }

        public void OnBuyVehicle()
        {
            var stockData = StaticDb.Instance.stocks[m_stockId];
            // With too little money only the shortage dialog shows, given the full price.
            if (RcClient.Instance.Rc.Money < stockData.money_price.Value)
            {
                UIManager.Instance().ShowDialogOfLackCubes(stockData.money_price.Value);
            }
            else
            {
                UIManager.Instance().ShowProcess();
                Cl2Rc_TryToBuyStock.SendRequest(RcClient.Instance.Rc, m_stockId, (handler, ret) =>
                {
                    // The window closes on any reply; the response is not read here.
                    UIManager.Instance().HideProcess();
                    m_modalWindow.Close();
                });
            }
        }
    }
}
