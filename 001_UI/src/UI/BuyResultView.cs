/*
 * Shows a purchase result as an icon with a count label. The stock overload looks up the vehicle
 * sprite from static data and passes a count of 1, which hides the label.
 */
using UnityEngine;
using UnityEngine.UI;
using StaticData;

namespace UI
{
    public class BuyResultView : MonoBehaviour
    {
        public Image m_icon;
        public Text m_count;

        public void SetView(Sprite icon, int count)
        {
            SetView(icon, count.ToString());
            // Counts of 0 or 1 hide the label once it is set, so a single item shows only its
            // icon.
            if (count <= 1)
            {
                m_count.gameObject.SetActive(false);
            }
        }

        public void SetView(Sprite icon, string countLabel)
        {
            m_icon.sprite = icon;
            m_count.text = countLabel;
        }

        public void SetView(stocks stock)
        {
            SetView(LevelObjects.Factory.Instance.GetVehicleSprite(StaticDb.Instance.vehicle[stock.vehicle_id.Value]), 1);
        }
    }
}
