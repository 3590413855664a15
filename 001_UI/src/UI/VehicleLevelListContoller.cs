/*
 * Shows the vehicle catalogue as level-range tabs, each listing the vehicles whose level falls in
 * one static-data vehicle group. Enabling the panel starts InitView, which picks a tab from the
 * stored setting or the player's level, builds one button per group and runs SelectTab. Purchases
 * and slot changes rerun SelectTab on m_currentTab. SelectTab moves the tab highlight and swaps
 * the list through a helper whose callback starts FillCurrentContainer, which marks vehicles by
 * how far their group lies above the player's.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using MMO.Client.Unity;
using StaticData;
using UI.Animations;
using UI.Extensions;
using UI.Hangar.Equipment;
using UI.Navigation;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UI
{
    public class VehicleLevelListContoller : MonoBehaviour, IDeepPanelMember, ITransition
    {
        
        private Dictionary<string, List<vehicle>> m_groups;

        /// <summary>
        /// Built on first read and cached afterwards: for each vehicle group, every vehicle with
        /// show_in_game above zero and a level in the inclusive low-high range is collected, so
        /// overlapping ranges put a vehicle in both groups. The key is the range plus the
        /// upper-cased localized label, e.g. low 1 and high 3 give "1-3 " and the label; two groups
        /// with equal bounds make equal keys and Dictionary.Add throws.
        /// </summary>
        private Dictionary<string, List<vehicle>> Groups
        {
            get
            {
                if (m_groups == null)
                {
                    m_groups = new Dictionary<string, List<vehicle>>();

                    foreach (var vehicleGroup in StaticDb.Instance.vehicle_group)
                    {
                        int lowLevel = vehicleGroup.Value.low_level.Value;
                        int hightLevel = vehicleGroup.Value.high_level.Value;
                        List<vehicle> vehicles = new List<vehicle>();
                        foreach (var vehiclePair in StaticDb.Instance.vehicle)
                        {
                            vehicle vehicle = vehiclePair.Value;
                            int level = vehicle.level.Value;
                            if (level >= lowLevel
                                && level <= hightLevel && vehicle.show_in_game.Value > 0)
                            {
                                vehicles.Add(vehicle);
                            }
                        }
                        vehicles.Sort((x, y) => x.level.Value.CompareTo(y.level.Value));
                        string groupTitle = lowLevel + "-" + hightLevel + " " +
                                            LocalizedText.GetText("LABLE.VEHICLE_LIST.LEVEL").ToUpper();
                        m_groups.Add(groupTitle, vehicles);
                    }
                }

                return m_groups;
            }
        }

        /// <summary>
        /// Clamps the stored tab from above only: with four groups a stored 7 reads as 3. A
        /// negative value passes through and tells DeterminateTab that no tab was chosen yet.
        /// </summary>
        private int SelectedTab
        {
            get
            {
                int index = HangarController.HangarDataStorage.m_vehicleLevelTab;
                return index >= Groups.Count ? (Groups.Count - 1) : index;
            }
            set
            {
                // The updated storage value is saved under HANGAR_DATA_STORAGE, so the choice is
                // kept for later openings.
                var localSettings = HangarController.HangarDataStorage;
                localSettings.m_vehicleLevelTab = value;
                LocaleStorage.Instance.SaveStruct("HANGAR_DATA_STORAGE", localSettings);
            }
        }

        /// <summary>
        /// Walks the levelup table and keeps the key of the last entry, in enumeration order, whose
        /// xp threshold the player's Xp reaches, starting from key 1. With thresholds 0, 100 and
        /// 250 in that order and Xp 180, the entry with threshold 100 wins; its id, not its key, is
        /// returned.
        /// </summary>
        private int PlayerLevel
        {
            get
            {
                long playerLevel = 1;
                foreach (KeyValuePair<long, levelup> levelup in StaticDb.Instance.levelup)
                {
                    if (Allevik.RcClient.Instance.Rc.Xp >= levelup.Value.xp.Value)
                        playerLevel = levelup.Key;

                }
                return StaticDb.Instance.levelup[playerLevel].id.Value;
            }
        }

        /// <summary>
        /// Full duration for the panel slide and deep-panel fade; SelectTab uses half of it for the
        /// list swap.
        /// </summary>
        public float m_animationTime = 0.35f;
        public Ease m_easeType = Ease.InElastic;

        public GameObject m_tabPrefab;
        public GameObject m_vehicleInfoPrefab;
        public GameObject m_tankInfoPrefab;
        public Transform m_tabsContainer;
        public Transform m_vehicleContainer;
        public CanvasGroup m_deepPanel;

        private int m_currentTab;
        private UnityEngine.UI.Button[] m_tabs;
        private RectTransform m_rectTransform;
        private CanvasGroup m_vehicleListCanvasGroup;
        private Coroutine m_fillRoutine;

        /// <summary>
        /// Subscribes to purchase and slot-change events while the panel is enabled; OnDisable
        /// removes both.
        /// </summary>
        void OnEnable()
        {
            StartCoroutine(InitView());

            Allevik.RcClient.Instance.Rc.OnItemHasBeenBought += OnItemHasBeenBought;
            Allevik.RcClient.Instance.Rc.OnSlotChanged += OnSlotChanged;

            if (m_vehicleListCanvasGroup == null)
            {
                m_vehicleListCanvasGroup = m_vehicleContainer.GetComponent<CanvasGroup>();
            }
        }

        /// <summary>
        /// One step per frame: choose the tab, build the tab buttons, then select. FillTabs must
        /// run before SelectTab, which reads m_tabs.
        /// </summary>
        private IEnumerator InitView()
        {
            yield return null;
            m_currentTab = DeterminateTab();
            yield return null;
            FillTabs();
            yield return null;

            StartCoroutine(SelectTab(m_currentTab));
        }

        private void FillTabs()
        {
            m_tabs = new Button[Groups.Count];
            int index = 0;
            foreach (var pair in Groups)
            {
                var container = Instantiate(m_tabPrefab);
                container.transform.SetParent(m_tabsContainer, false);
                m_tabs[index] = container.gameObject.GetComponent<Button>();

                container.transform.GetChild(1).GetComponent<Text>().text = pair.Key.ToUpper();

                // A fresh copy per pass, so each click handler captures its own index rather than
                // the shared counter, which ends at Groups.Count.
                int tabIndex = index;
                m_tabs[index].onClick.RemoveAllListeners();
                m_tabs[index].onClick.AddListener(() =>
                {
                    StartCoroutine(SelectTab(tabIndex));
                });

                index++;
            }
        }

        /// <summary>
        /// Empties both containers so the next enable rebuilds them, and parks the panel one height
        /// below its anchor.
        /// </summary>
        void OnDisable()
        {
            m_tabsContainer.ClearContainer();
            m_vehicleContainer.ClearContainer();

            Allevik.RcClient.Instance.Rc.OnItemHasBeenBought -= OnItemHasBeenBought;
            Allevik.RcClient.Instance.Rc.OnSlotChanged -= OnSlotChanged;

            m_rectTransform.anchoredPosition = new Vector2(0, -m_rectTransform.rect.height);
        }

        private void OnItemHasBeenBought(item item)
        {
            StartCoroutine(SelectTab(m_currentTab));
        }

        private void OnSlotChanged()
        {
            StartCoroutine(SelectTab(m_currentTab));
        }

        /// <summary>
        /// A non-negative stored tab wins; otherwise the first vehicle group, in static-data order,
        /// whose range holds the player's level is chosen and saved.
        /// </summary>
        private int DeterminateTab()
        {
            var indexTab = SelectedTab;
            if (indexTab < 0)
            {
                int playerLevel = PlayerLevel;
                int index = 0;
                foreach (var group in StaticDb.Instance.vehicle_group)
                {
                    int lowLevel = group.Value.low_level.Value;
                    int highLevel = group.Value.high_level.Value;
                    if (playerLevel >= lowLevel && playerLevel <= highLevel)
                    {
                        SelectedTab = index;
                        return index;
                    }
                    index++;
                }
                // No group holds the level: the result equals the group count, one past the last
                // tab, and nothing is saved.
                return index;
            }
            return indexTab;
        }

        /// <summary>
        /// Stores iTab as both the saved and the current tab, finds its vehicle list by position in
        /// Groups, moves the highlight, then refills the list; each stage waits a frame.
        /// </summary>
        private IEnumerator SelectTab(int iTab)
        {
            yield return null;

            SelectedTab = iTab;
            m_currentTab = iTab;
            List<vehicle> vehicles = null;
            int index = 0;
            // An index outside the groups leaves vehicles null; the highlight still changes, then
            // the routine ends before touching the list.
            foreach (var pair in Groups)
            {
                if (iTab == index)
                {
                    vehicles = pair.Value;
                    break;
                }
                index++;
            }
            // Image children act as the selection marker: all are hidden on every tab, and a frame
            // later only the chosen tab's are shown.
            foreach (var tab in m_tabs)
            {
                for (int i = 0; i < tab.transform.childCount; i++)
                {
                    var child = tab.transform.GetChild(i);
                    var selectedImage = child.GetComponent<Image>();
                    if (selectedImage == null)
                        continue;
                    selectedImage.gameObject.SetActive(false);
                }
            }

            yield return null;

            for (int i = 0; i < m_tabs.Length; i++)
            {
                var tab = m_tabs[i];
                if (i != iTab)
                    continue;

                for (int j = 0; j < tab.transform.childCount; j++)
                {
                    var child = tab.transform.GetChild(j);
                    var selectedImage = child.GetComponent<Image>();
                    if (selectedImage == null)
                        continue;
                    if (i == iTab)
                    {
                        selectedImage.gameObject.SetActive(true);
                    }
                }
                if (i == iTab)
                    break;
            }

            yield return null;

            if (vehicles == null)
                yield break;

            // moveTo is the position of the group holding the player's level, or the group count
            // if none does.
            int moveTo = 0;
            int playerLevel = PlayerLevel;
            foreach (var group in StaticDb.Instance.vehicle_group)
            {
                int lowLevel = group.Value.low_level.Value;
                int highLevel = group.Value.high_level.Value;
                if (playerLevel >= lowLevel && playerLevel <= highLevel)
                    break;
                moveTo++;
            }
           

            UIAnimationHelper.SmoothChangeContainerContent(m_vehicleListCanvasGroup, m_animationTime*0.5f, Ease.InOutCubic
                , new Vector2(0, 1), delegate
                {
                    // index equals iTab here, so the difference counts groups above the player's:
                    // player in group 1 and tab 3 gives 2, a locked group; tab 2 gives 1, the next
                    // group; tabs 0 or 1 give zero or less and add no marking.
                    int deltaGroup = (index - moveTo);
                    // A fill still running from an earlier refill stops, so the two do not interleave.
                    if (m_fillRoutine != null)
                        StopCoroutine(m_fillRoutine);
                    m_fillRoutine = StartCoroutine(FillCurrentContainer(deltaGroup, vehicles));
                });
        }

        /// <summary>
        /// Adds one vehicle view per frame, so a long list is spread over frames; stopping the
        /// routine keeps the views added so far.
        /// </summary>
        private IEnumerator FillCurrentContainer(int deltaGroup, List<vehicle> vehicles)
        {
            foreach (var vehicle in vehicles)
            {
                m_vehicleContainer.AddToContainer<StaticData.vehicle, VehicleLevelGroupInfoView>(vehicle, m_vehicleInfoPrefab,
                   (vehicleData, view) =>
                   {
                       view.SetData(vehicleData);
                       var current = vehicleData;
                       var action = new UnityAction(() =>
                       {
                           ModalWindow modalWindow = null;
                           // The window passed to the dialog callback lands in modalWindow, which
                           // the lines below hand to the view and mark closable by its area.
                           var vehicleInfoView = UIManager.Instance().ShowDialog<VehicleInfoView>(m_tankInfoPrefab, string.Empty, (window) =>
                           {
                               modalWindow = window;
                           });
                           vehicleInfoView.SetData(current);
                           vehicleInfoView.m_modalWindow = modalWindow;
                           modalWindow.SetAreaClosable();
                          
                       });

                       var priceButton = view.m_priceContent.GetComponent<Button>();
                       // Listeners are cleared first so each of the two buttons ends with exactly
                       // one handler.
                       view.m_infoButton.onClick.RemoveAllListeners();
                       view.m_infoButton.onClick.AddListener(action);
                       priceButton.onClick.RemoveAllListeners();
                       priceButton.onClick.AddListener(action);

                       if (deltaGroup == 1)
                       {
                           view.ShowLikeNextGroup();
                       }
                       if (deltaGroup > 1)
                       {
                           view.ShowLikeLockedGroup();
                       }
                   });
                
                yield return null;
            }
        }
        
        public INavigator Navigator { get; private set; }
        public CanvasGroup DeepPanelBackground { get { return m_deepPanel; } }

        #region Animations

        public void FadeInSameView()
        {

        }

        /// <summary>
        /// Caches the RectTransform on first use, drops the panel one height below, then tweens it
        /// to y -39 while the deep panel fades to full opacity, and sets the back entry to the
        /// localized collections label.
        /// </summary>
        public void FadeIn(INavigator navigator, Transform previousPanel)
        {
            NavigationHelper.FadeIn(gameObject.transform,  previousPanel, m_deepPanel.transform);

            if(m_rectTransform == null)
            {
                m_rectTransform = GetComponent<RectTransform>();
            }

            m_rectTransform.anchoredPosition = new Vector2(0, -m_rectTransform.rect.height);
            m_rectTransform.DOAnchorPosY(-39f, m_animationTime).SetEase(m_easeType);
            m_deepPanel.DOFade(1, m_animationTime).SetEase(m_easeType);
            navigator.SetupBackNavigation(LocalizedText.GetText("COLLECTIONS").ToUpper(), "collections");
        }

        /// <summary>
        /// The panel slides down and deactivates itself when the tween completes, while the deep
        /// panel is hidden at once.
        /// </summary>
        public void FadeOut()
        {
            m_rectTransform.DOAnchorPosY(-m_rectTransform.rect.height, m_animationTime).SetEase(m_easeType)
                .OnComplete(()=> gameObject.SetActive(false));
            m_deepPanel.gameObject.SetActive(false);
        }
        #endregion
    }
}
