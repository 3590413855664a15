/*
 * Extends the vehicle level group entry for the collections screen. While enabled, it follows
 * purchase and slot events from the client connection: it hides the price once this vehicle is
 * bought and marks the entry while the vehicle sits in any slot.
 */
using Allevik;
using StaticData;
using UnityEngine.Events;

namespace UI
{
    public class CollectionEntryView : VehicleLevelGroupInfoView
    {
        public UnityAction m_showAction;

        private void OnEnable()
        {
            RcClient.Instance.Rc.OnItemHasBeenBought += OnItemHasBeenBought;
            RcClient.Instance.Rc.OnSlotChanged += OnSlotChanged;
        }

        private void OnDisable()
        {
            RcClient.Instance.Rc.OnItemHasBeenBought -= OnItemHasBeenBought;
            RcClient.Instance.Rc.OnSlotChanged -= OnSlotChanged;
        }

        public void ShowWindowInfo()
        {
            if (m_showAction == null)
            {
                return;
            }

            m_showAction();
        }

        private void OnSlotChanged()
        {
            // Linear scan over all slots; the entry counts as selected if any slot holds this
            // entry's vehicle id.
            bool isSelected = false;
            foreach (int vehicleId in RcClient.Instance.Rc.VehicleSlots)
            {
                if (vehicleId == m_data.id.Value)
                {
                    isSelected = true;
                    break;
                }
            }

            m_selectedContent.gameObject.SetActive(isSelected);
        }

        public override void ShowLikeNextGroup()
        {
            base.ShowLikeNextGroup();

            m_lockedContainer.gameObject.SetActive(false);
            m_lockedLevelContainer.gameObject.SetActive(true);
        }

        private void OnItemHasBeenBought(item boughtItem)
        {
            // A purchase with no vehicle, a vehicle missing from the static vehicle table, or a
            // different vehicle leaves the entry unchanged.
            if (boughtItem.vehicle_id.IsNull)
            {
                return;
            }

            if (!StaticDb.Instance.vehicle.ContainsKey(boughtItem.vehicle_id.Value))
            {
                return;
            }

            if (m_data.id.Value != boughtItem.vehicle_id.Value)
            {
                return;
            }

            m_priceContent.gameObject.SetActive(false);
        }

        public override void ShowLikeLockedGroup()
        {
            base.ShowLikeLockedGroup();
            string name = m_lockedNameText.text;
            // A quote at index 0 is left alone; for a locked name such as Tiger "Alpha" the line
            // break goes just before the first quote.
            int quoteIndex = name.IndexOf("\"");
            if (quoteIndex > 0)
            {
                m_lockedNameText.text = m_lockedNameText.text.Insert(quoteIndex, "\n");
            }
        }
    }
}
