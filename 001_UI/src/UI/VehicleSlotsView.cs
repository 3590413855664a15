/*
 * Shows the four hangar vehicle slots: one per owned vehicle, then one buy slot, with the rest
 * hidden. FillView rebuilds all slot views. If fewer than four slots are owned, it first asks the
 * server for the three slot prices and waits for the answer. It then creates, hides and shows the
 * slots and subscribes to slot and selection events, which OnDisable drops. Slot changes and
 * bought slots reshow the buy and vehicle slots, and a selection in HangarController moves the
 * highlight and raises OnChangedSlot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UI.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class VehicleSlotsView : MonoBehaviour
    {
        /// <summary>
        /// Number of slot views. Owned slots plus the buy slot never go above it.
        /// </summary>
        private const int c_slots = 4;

        public Transform m_slotsContainer;
        public GameObject m_slotPrefab;
        public Transform m_processing;

        public Action OnChangedSlot;

        private VehicleSlotView[] m_slots = null;
        /// <summary>
        /// Prices indexed by owned slots minus one. The list is null while unknown, or when the
        /// server answer lacks any of the three values.
        /// </summary>
        private List<int> m_prices = null;

        /// <summary>
        /// Server variable names in price order: the second slot costs coins, and the third and
        /// fourth cost money.
        /// </summary>
        private static List<string> s_slotNames = new List<string> {"slot_coins_price", "slot_money_price", "slot_money_price_2"};

        #region init

        private void OnEnable()
        {
            StartCoroutine(FillView());
        }

        IEnumerator FillView()
        {
            // The old slot views let go of the item event before they go.
            if (m_slots != null)
            {
                foreach (var slot in m_slots)
                    slot.Hide();
            }
            m_slotsContainer.ClearContainer();
            yield return null;

            var slots = Allevik.RcClient.Instance.Rc.VehicleSlots;
            // Counts the slots past the buy slot, e.g. 1 owned gives 4 - 1 - 1 = 2 hidden, while 3
            // or 4 owned give 0.
            int deactivatedSlots = Mathf.Clamp(c_slots - slots.Count - 1, 0, c_slots);
            if (slots.Count < c_slots)
            {
                List<int> prices = null;
                bool answered = false;
                m_processing.gameObject.SetActive(true);
                MMO.Client.Unity.Operations.Cl2Rc_GetServerVariables.SendRequest(Allevik.RcClient.Instance.Rc, s_slotNames.ToArray(), (handler, ret) =>
                {
                    answered = true;
                    var h = handler as MMO.Client.Unity.Operations.Cl2Rc_GetServerVariables.Handler;
                    // Prices are set only on success with all three names present, cast to int in
                    // the order of s_slotNames.
                    if (h != null && ret == MMO.Common.EOpRet.SUCCESS && s_slotNames.TrueForAll(h.Response.m_variables.ContainsKey))
                    {
                        prices = new List<int>
                        {
                            (int) h.Response.m_variables[s_slotNames[0]],
                            (int) h.Response.m_variables[s_slotNames[1]],
                            (int) h.Response.m_variables[s_slotNames[2]]
                        };
                    }
                });
                // Polls each frame until the response arrives; if it brings no prices, prices stays
                // null and the buy slot stays locked.
                while (!answered)
                {
                    yield return null;
                }
                m_prices = prices;
                m_processing.gameObject.SetActive(false);
            }
            yield return null;

            CreateSlots();
            DeactivateSlots(deactivatedSlots);
            ActiveBuySlot(slots);
            ActiveVehicleSlots(slots);

            // Subscribed only after the slots exist, since the handlers index m_slots.
            Allevik.RcClient.Instance.Rc.OnSlotChanged += OnChangedSlotHandler;
            Allevik.RcClient.Instance.Rc.OnBuySlot += OnChangedSlotHandler;
            HangarController.onSelectSlot += OnSelectSlot;
        }

        private void OnDisable()
        {
            Allevik.RcClient.Instance.Rc.OnSlotChanged -= OnChangedSlotHandler;
            Allevik.RcClient.Instance.Rc.OnBuySlot -= OnChangedSlotHandler;
            HangarController.onSelectSlot -= OnSelectSlot;
        }

        private void OnChangedSlotHandler()
        {
            var slots = Allevik.RcClient.Instance.Rc.VehicleSlots;
            ActiveBuySlot(slots);
            ActiveVehicleSlots(slots);
        }

        private void CreateSlots()
        {
            m_slots = new VehicleSlotView[c_slots];
            for (int i = 0; i < c_slots; i++)
            {
                // Each new buy button is cleared of runtime listeners and routed to OnBuySlot.
                GameObject newItem = Instantiate(m_slotPrefab);
                newItem.transform.SetParent(m_slotsContainer, false);

                m_slots[i] = newItem.GetComponent<VehicleSlotView>();
                m_slots[i].m_buyButton.onClick.RemoveAllListeners();
                m_slots[i].m_buyButton.onClick.AddListener(OnBuySlot);
            }
        }

        /// <summary>
        /// Hides slots from the last one down, stopping after deactivatedSlots views. With 0 the
        /// counter goes negative, so all four are hidden and the later calls show the ones in use.
        /// </summary>
        private void DeactivateSlots(int deactivatedSlots)
        {
            for (int i = c_slots - 1; i >= 0; i--)
            {
                m_slots[i].Hide();

                --deactivatedSlots;
                if (deactivatedSlots == 0)
                    break;
            }
        }

        /// <summary>
        /// The buy slot sits right after the owned ones, at index slots.Count, and its price is
        /// m_prices[slots.Count - 1]. E.g. with 2 owned, slot 2 shows the slot_money_price price in
        /// money; with 1 owned, slot 1 shows a coin price.
        /// </summary>
        private void ActiveBuySlot (List<int> slots)
        {
            if (slots.Count >= c_slots)
                return;

            if (m_prices == null)
            {
                m_slots[slots.Count].Hide();
                return;
            }

            bool isMoney = slots.Count > 1;
            m_slots[slots.Count].Show();
            m_slots[slots.Count].ShowBuy(isMoney, m_prices[slots.Count - 1]);
        }

        private void ActiveVehicleSlots (List<int> slots)
        {
            for (int i = 0; i < slots.Count; i++)
            {
                int id = slots[i];
                StaticData.vehicle vehicle = StaticDb.Instance.vehicle.ContainsKey(id) 
                    ? StaticDb.Instance.vehicle[id] 
                    : null;
                // A copy of i, because a for-loop variable is shared by all iterations and the
                // lambdas would otherwise see its final value.
                int slotNumber = i;
                m_slots[i].Show();
                m_slots[i].ShowVehicle(vehicle);

                if (HangarController.SelectedSlot == i)
                    m_slots[i].m_selectContent.gameObject.SetActive(true);

                // The vehicle button and the empty button both just set
                // HangarController.SelectedSlot. Listeners are cleared first so repeated calls
                // don't stack them.
                var vehicleButton = m_slots[i].m_vehicleContent.parent.GetComponent<Button>();
                var emptyButton = m_slots[i].m_emptyContent.GetComponent<Button>();
                vehicleButton.onClick.RemoveAllListeners();
                emptyButton.onClick.RemoveAllListeners();

                Action selectSlot = (() => { HangarController.SelectedSlot = slotNumber; });
                vehicleButton.onClick.AddListener(() => { selectSlot(); });
                emptyButton.onClick.AddListener(() => { selectSlot(); });
            }
        }

        #endregion

        #region action

        public void UpdateSlots()
        {
            foreach (var vehicleSlot in m_slots)
            {
                vehicleSlot.m_selectContent.gameObject.SetActive(false);
            }
            m_slots[HangarController.SelectedSlot].m_selectContent.gameObject.SetActive(true);
        }

        /// <summary>
        /// Uses the same price as the shown buy slot. Too little money or too few coins opens the
        /// matching shortage dialog and sends nothing. The reply only hides the progress indicator;
        /// the slot views change through OnChangedSlotHandler on the client's slot events.
        /// </summary>
        public void OnBuySlot()
        {
            bool isMoney = Allevik.RcClient.Instance.Rc.VehicleSlots.Count > 1;
            if (isMoney && Allevik.RcClient.Instance.Rc.Money < m_prices[Allevik.RcClient.Instance.Rc.VehicleSlots.Count - 1])
            {
                UIManager.Instance().ShowDialogOfLackCubes(m_prices[Allevik.RcClient.Instance.Rc.VehicleSlots.Count - 1]);
                return;
            }

            if (!isMoney && Allevik.RcClient.Instance.Rc.Golds < m_prices[Allevik.RcClient.Instance.Rc.VehicleSlots.Count - 1])
            {
                UIManager.Instance().ShowDialogOfLackCoins(m_prices[Allevik.RcClient.Instance.Rc.VehicleSlots.Count - 1]);
                return;
            }

            UIManager.Instance().ShowProcess();
            MMO.Client.Unity.Operations.Cl2Rc_TryToBuySlot.SendRequest(Allevik.RcClient.Instance.Rc, StaticDb.Instance.set_type[1].name.Value, (MMO.Common.IOperationHandler handler, MMO.Common.EOpRet ret) => {
                UIManager.Instance().HideProcess();
            });
        }

        /// <summary>
        /// Called through HangarController.onSelectSlot. Highlights only that slot, then notifies
        /// OnChangedSlot listeners.
        /// </summary>
        public void OnSelectSlot(int slotNumber)
        {
            foreach (var vehicleSlot in m_slots)
                vehicleSlot.m_selectContent.gameObject.SetActive(false);

            m_slots[slotNumber].m_selectContent.gameObject.SetActive(true);

            if (OnChangedSlot != null)
            {
                OnChangedSlot();
            }
        }

        #endregion
    }
}
