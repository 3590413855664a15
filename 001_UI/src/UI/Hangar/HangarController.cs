using System;
using Allevik;
using UI.Arsenal;
using UI.Navigation;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// The hangar screen's root: which of the account's vehicle slots is selected, the vehicle of
    /// that slot shown on the stage, the panel navigation and the hangar's saved choices.
    /// </summary>
    public class HangarController : MonoBehaviour
    {
        [Serializable]
        public struct HangarData
        {
            /// <summary>
            /// The vehicle level tab last chosen; negative while none was chosen.
            /// </summary>
            public int m_vehicleLevelTab;
        }

        private const string c_hangarDataStorage = "HANGAR_DATA_STORAGE";

        private static int s_selectedSlot;

        /// <summary>
        /// Fires with the slot number each time a slot is selected.
        /// </summary>
        public static event Action<int> onSelectSlot;

        public static HangarController Instance { get; private set; }

        public NavigationController m_navigationController;
        public VehicleChanger m_vehicleChanger;
        public DailyRewards.DailyRewardsDlg m_dailyRewardsPrefab;
        public WeekEventController m_weekEventPrefab;

        public static HangarData HangarDataStorage
        {
            get { return LocaleStorage.Instance.LoadStruct(c_hangarDataStorage, new HangarData { m_vehicleLevelTab = -1 }); }
        }

        /// <summary>
        /// The selected vehicle slot, an index into Rc.VehicleSlots.
        /// </summary>
        public static int SelectedSlot
        {
            get { return s_selectedSlot; }
            set
            {
                s_selectedSlot = value;
                if (onSelectSlot != null)
                    onSelectSlot(value);
            }
        }

        /// <summary>
        /// The vehicle in the selected slot; negative when the slot is empty or missing.
        /// </summary>
        public static int CurrentVehicleId
        {
            get
            {
                var slots = RcClient.Instance.Rc.VehicleSlots;
                return s_selectedSlot >= 0 && s_selectedSlot < slots.Count ? slots[s_selectedSlot] : -1;
            }
        }

        public void OpenPanel(string panelName)
        {
            m_navigationController.OpenPanel(panelName);
        }

        /// <summary>
        /// The daily gifts' dialog, which closes its window after a pickup.
        /// </summary>
        public void OnOpenDailyRewards()
        {
            UIManager.Instance().ShowDialog(m_dailyRewardsPrefab, (dialog, window) => dialog.ModalWindow = window);
        }

        /// <summary>
        /// The week event's rating, from the week's data that the hangar fetched.
        /// </summary>
        public void OnOpenWeekEvent()
        {
            UIManager.Instance().ShowDialog(m_weekEventPrefab, (view, window) => view.Show(window));
        }

        /// <summary>
        /// Shows the vehicle of the selected slot on the stage.
        /// </summary>
        public void ChangeSlot()
        {
            int vehicleId = CurrentVehicleId;
            if (vehicleId > 0)
                m_vehicleChanger.ShowTank(vehicleId);
            else
                m_vehicleChanger.HideTank();
        }

        private void Awake()
        {
            Instance = this;
        }

        private void OnEnable()
        {
            onSelectSlot += OnSelectSlot;
            RcClient.Instance.Rc.OnSlotChanged += ChangeSlot;
        }

        private void Start()
        {
            ChangeSlot();
        }

        private void OnDisable()
        {
            onSelectSlot -= OnSelectSlot;
            RcClient.Instance.Rc.OnSlotChanged -= ChangeSlot;
        }

        private void OnDestroy()
        {
            if (Instance == this)
                Instance = null;
        }

        private void OnSelectSlot(int slot)
        {
            ChangeSlot();
        }
    }
}
