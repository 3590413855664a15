/*
 * Shows the hangar warehouse. Enabled equipment entries are sorted once into three shared static
 * groups, one tab is built per group, and picking a tab or a type filter refills the equipment
 * container with a fading content swap. OnEnable starts FillView, which waits for FillData to
 * finish before CreateTabs runs, so the tabs never read half-filled groups. The chosen tab is kept
 * in PlayerPrefs, and the type filters search only that tab's group. A fourth filter lists
 * equipment the player owns fewer of than the vehicles' slots hold in total, and FadeIn and
 * FadeOut slide the panel in and out as a navigation transition.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UI.Animations;
using UI.Extensions;
using UI.Hangar.Equipment;
using UI.Navigation;
using Utils.Extensions;
using UnityEngine;
using Utils;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UI.Hangar.Warehouse
{
    public class WarehouseController : MonoBehaviour, IDeepPanelMember, ITransition
    {
        public TabView m_tabPrefab;
        public Transform m_tabsContainer;
        public Transform m_equipmentContainer;
        public WarehouseEquipmentEntryView m_entryViewPrefab;
        public CanvasGroup m_deepPanel; 
        public Image[] m_filterBorders;
        public float m_animationTime = 0.35f;
        public Ease m_easeType = Ease.InOutCirc;

        /// <summary>
        /// Shared by every instance and filled only once by FillData. The keys must match the group
        /// values in the static data, and entries with any other group are left out.
        /// </summary>
        private static readonly Dictionary<string, List<StaticData.equipment_entry>> s_equipmentsGroup 
            = new Dictionary<string, List<StaticData.equipment_entry>> {
                {"history", new List<StaticData.equipment_entry>()},
                {"present", new List<StaticData.equipment_entry>()},
                {"future", new List<StaticData.equipment_entry>()}
            };

        /// <summary>
        /// Maps a tab index to its group key. An index with no entry, such as 3, shows no group.
        /// </summary>
        private static readonly Dictionary<int, string> s_equipmentTabMap
            = new Dictionary<int, string> {
                {0, "history"},
                {1, "present"},
                {2, "future"},
            };

        /// <summary>
        /// Set once FillData has filled and sorted the groups, so later enables skip the fill.
        /// </summary>
        private static bool s_dataFilled = false;

        private CanvasGroup m_equipmentContainerCanvasGroup;
        private TabView[] m_tabs;

        public CanvasGroup DeepPanelBackground
        {
            get { return m_deepPanel; }
        }

        public INavigator Navigator { get; private set; }

        public int SelectedTab
        {
            get { return PlayerPrefs.GetInt("WAREHOUSE_SELECTED_TAB", 0); }
            // Clamped to 0..3 and saved at once, so the choice is kept between sessions. Reading
            // gives 0 when nothing was saved.
            set
            {
                int tab = Mathf.Clamp(value, 0, 3);
                PlayerPrefs.SetInt("WAREHOUSE_SELECTED_TAB", tab);
                PlayerPrefs.Save();
            }
        }

        private void OnEnable()
        {
            m_equipmentContainerCanvasGroup = m_equipmentContainer.GetComponent<CanvasGroup>();

            StartCoroutine(FillView());
        }

        IEnumerator FillView()
        {
            yield return StartCoroutine(FillData());
            StartCoroutine(CreateTabs());
        }

        private IEnumerator CreateTabs()
        {
            m_tabsContainer.ClearContainer();
            yield return null;

            // One tab is made per group, in the dictionary's order. The index i is stored in
            // m_tabs and passed to SelectTab, so it is the same tab index that SelectedTab and
            // s_equipmentTabMap use.
            m_tabs = new TabView[3];
            s_equipmentsGroup.ForEach((pair, i) =>
             {
                 m_tabsContainer.AddToContainer(m_tabPrefab, view =>
                 {
                     m_tabs[i] = view;
                     // The present group takes its label from the "now" collection group name.
                     view.SetText(CollectionsController.CollectionGroupName(pair.Key == "present" ? "now" : pair.Key).ToUpper());
                     view.ClearAndSetHandler(() => StartCoroutine(SelectTab(i)));
                 });
             });

            // When the stored WarehouseEquipmentFilter flag is true, the custom filter is shown
            // and no tab is selected.
            if(GlobalDataStorageManager.Instance.PopData("WarehouseEquipmentFilter", false) == true)
            {
                CustomFilter();
                yield break;
            }
            yield return null;
            // Selects the saved tab by running its handler, which starts SelectTab.
            m_tabs[SelectedTab].InvokeAction();
        }
        
        /// <summary>
        /// Highlights only the chosen tab, stores it, hides every filter border and shows that
        /// tab's whole group.
        /// </summary>
        private IEnumerator SelectTab(int index)
        {
            yield return null;
            foreach (TabView tabView in m_tabs)
            {
                tabView.Deselect();
            }
            m_tabs[index].Select();
            SelectedTab = index;

            foreach (Image mFilterBorder in m_filterBorders)
            {
                mFilterBorder.gameObject.SetActive(false);
            }

            if (!s_equipmentTabMap.ContainsKey(index))
                yield break;

            StartCoroutine(FillEquipmentContainer(s_equipmentsGroup[s_equipmentTabMap[index]]));
        }

        /// <summary>
        /// Waits a frame, then swaps the container content under a fade. For a tab, the list passed
        /// in is the shared static group itself.
        /// </summary>
        private IEnumerator FillEquipmentContainer(List<StaticData.equipment_entry> equipments)
        {
            yield return null;
            UIAnimationHelper.SmoothChangeContainerContent(m_equipmentContainerCanvasGroup, m_animationTime, m_easeType,
                () => m_equipmentContainer.FillContainer(equipments, m_entryViewPrefab));
        }
        
        private IEnumerator FillData()
        {
            if (s_dataFilled)
                yield break;

            // Yields a frame after every 30 added entries so the fill is spread over frames;
            // skipped entries don't count toward the 30. Entries with enabled of 0 or less are
            // skipped.
            int stepCounter = 0;
            foreach (var equipmentEntry in StaticDb.Instance.equipment_entry)
            {
                if (equipmentEntry.Value.enabled.Value <= 0)
                    continue;

                if (!s_equipmentsGroup.ContainsKey(equipmentEntry.Value.group.Value))
                    continue;

                s_equipmentsGroup[equipmentEntry.Value.group.Value].Add(equipmentEntry.Value);
                stepCounter++;
                if (stepCounter % 30 == 0)
                    yield return null;
            }

            foreach (var equipments in s_equipmentsGroup.Values)
            {
                // An ordinal sort by type keeps entries of the same type together, e.g. all "ammo"
                // before "bonus" before "special".
                equipments.Sort((a, b) => string.Compare(a.type.Value, b.type.Value, System.StringComparison.Ordinal));
            }

            s_dataFilled = true;
        }

        /// <summary>
        /// Each filter hides all borders and shows its own. The filters use border indices 0 to 3,
        /// so m_filterBorders needs four entries. It then fills the container with its list.
        /// </summary>
        public void AmmoFilter()
        {
            foreach (Image mFilterBorder in m_filterBorders)
            {
                mFilterBorder.gameObject.SetActive(false);
            }
            m_filterBorders[0].gameObject.SetActive(true);
            StartCoroutine(FillEquipmentContainer(FilteredEquipmentEntries("ammo")));
        }

        public void BonusFilter()
        {
            foreach (Image mFilterBorder in m_filterBorders)
            {
                mFilterBorder.gameObject.SetActive(false);
            }
            m_filterBorders[1].gameObject.SetActive(true);
            StartCoroutine(FillEquipmentContainer(FilteredEquipmentEntries("bonus")));
        }

        public void SpecialFilter()
        {
            foreach (Image mFilterBorder in m_filterBorders)
            {
                mFilterBorder.gameObject.SetActive(false);
            }
            m_filterBorders[2].gameObject.SetActive(true);
            StartCoroutine(FillEquipmentContainer(FilteredEquipmentEntries("special")));
        }

        public void CustomFilter()
        {
            foreach (Image mFilterBorder in m_filterBorders)
            {
                mFilterBorder.gameObject.SetActive(false);
            }
            m_filterBorders[3].gameObject.SetActive(true);
            StartCoroutine(FillEquipmentContainer(GetCustomFilteredEquipment()));
        }

        /// <summary>
        /// Sums the base counts per equipment id over all vehicle slots. A vehicle counts only if
        /// it is in the static data, has an item, has equipment slots for that item and has an
        /// equipment root. E.g. two vehicles whose slots both hold id 5 with base count 3 give 5
        /// -&gt; 6.
        /// </summary>
        public static Dictionary<int, int> TotalEquipment()
        {
            var equipments = new Dictionary<int, int>();
            foreach (var vehicleId in Allevik.RcClient.Instance.Rc.VehicleSlots)
            {
                if (!StaticDb.Instance.vehicle.ContainsKey(vehicleId))
                    continue;
                StaticData.item item;
                if (!Allevik.RcClient.Instance.Rc.TryToGetVehicleItem(vehicleId, out item))
                    continue;
                if (!Allevik.RcClient.Instance.Rc.VehicleEquipmentSlots.ContainsKey(item.id.Value))
                    continue;
                var root = EquipmentController.GetEquipment(vehicleId);
                if (root == null)
                    continue;
                List<int> slots = Allevik.RcClient.Instance.Rc.VehicleEquipmentSlots[item.id.Value];
                foreach (int equipmentId in slots)
                {
                    if (!StaticDb.Instance.equipment_entry.ContainsKey(equipmentId))
                        continue;
                    // The id is added with 0 even when FindEquipment then finds nothing for it.
                    if (!equipments.ContainsKey(equipmentId))
                        equipments.Add(equipmentId, 0);
                    var info = root.FindEquipment(equipmentId);
                    if (info == null)
                        continue;
                    equipments[equipmentId] += info.m_baseCount;
                }
            }

            return equipments;
        }

        /// <summary>
        /// Keeps each id whose owned count is below the total from TotalEquipment, e.g. total 6
        /// with 4 owned is listed, while 6 owned is not.
        /// </summary>
        public static List<StaticData.equipment_entry> GetCustomFilteredEquipment()
        {
            var entries = new List<StaticData.equipment_entry>();
            var total = TotalEquipment();
            foreach (var equipmentTotal in total)
            {
                if (Allevik.RcClient.Instance.Rc.EquipmentCount(equipmentTotal.Key) < equipmentTotal.Value)
                {
                    entries.Add(StaticDb.Instance.equipment_entry[equipmentTotal.Key]);
                }
            }
            return entries;
        }

        /// <summary>
        /// Returns the entries in the saved tab's group whose type equals equipmentType exactly. If
        /// that tab has no group, the list is empty.
        /// </summary>
        private List<StaticData.equipment_entry> FilteredEquipmentEntries(string equipmentType)
        {
            var result = new List<StaticData.equipment_entry>();
            if (!s_equipmentTabMap.ContainsKey(SelectedTab))
                return result;

            var searchList = s_equipmentsGroup[s_equipmentTabMap[SelectedTab]];

            foreach (StaticData.equipment_entry equipmentEntry in searchList)
            {
                if (equipmentEntry.type.Value == equipmentType)
                {
                    result.Add(equipmentEntry);
                }
            }

            return result;
        }

        #region ITransition

        public void FadeInSameView()
        {

        }

        /// <summary>
        /// Places the panel a full height below its anchor, then slides it to y -39 while the deep
        /// panel fades in, both over m_animationTime.
        /// </summary>
        public void FadeIn(INavigator navigator, Transform previousPanel)
        {
            NavigationHelper.FadeIn(gameObject.transform, previousPanel, m_deepPanel.transform);

            var rt = GetComponent<RectTransform>();
            rt.anchoredPosition = new Vector2(0, -rt.rect.height);
            rt.DOAnchorPosY(-39, m_animationTime).SetEase(m_easeType);
            m_deepPanel.DOFade(1, m_animationTime).SetEase(m_easeType);
        }

        public void FadeOut()
        {
            var rt = GetComponent<RectTransform>();
            // The panel is deactivated only when the slide ends, while the deep panel is hidden at
            // once.
            rt.DOAnchorPosY(-rt.rect.height, m_animationTime).SetEase(m_easeType).OnComplete(() => gameObject.SetActive(false));
            m_deepPanel.gameObject.SetActive(false);
        }

        #endregion
    }
}
