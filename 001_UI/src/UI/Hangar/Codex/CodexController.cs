/*
 * Runs the hangar's codex panel: a sliding deep panel with one tab per codex group and a grid of
 * entries that open a detail window. FadeIn slides the panel up and starts ShowPanel. ShowPanel
 * loads and groups the static codex entries once, builds the tabs, then selects the tab saved in
 * player preferences. Selecting a tab highlights it, saves it and swaps the entry grid in with an
 * animated fade. FadeOut slides the panel down and deactivates it when the tween ends.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Allevik;
using UI.Animations;
using UI.Extensions;
using UI.Navigation;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Hangar.Codex
{
    public class CodexController : MonoBehaviour, IDeepPanelMember, ITransition
    {
        /// <summary>
        /// Kept in PlayerPrefs so the last chosen tab is remembered between sessions; the default
        /// is the game world tab key, and a stored key must name a built tab.
        /// </summary>
        public string SelectedTab
        {
            get { return PlayerPrefs.GetString("SELECTED_CODEX_TAB", "CODEX.TAB.GAME_WORLD"); }
            set
            {
                PlayerPrefs.SetString("SELECTED_CODEX_TAB", value);
                PlayerPrefs.Save();
            }
        }

        public INavigator Navigator { get; private set; }

        public float m_animationTime = 0.55f;
        
        public Ease m_easeType = Ease.InOutCirc;

        public CanvasGroup m_deepPanelBackground;

        public CanvasGroup m_canvasGroup;
        
        public CodexTabView m_codexTabViewPrefab;

        public CodexEntryView m_codexViewEntryPrefab;

        public CodexWindow m_codexWindowPrefab;

        public Transform m_tabsContainer;

        public Transform m_entriesContainer;

        public Sprite m_emptySprite;

        public Sprite[] m_entrySprites;

        public CanvasGroup m_entriesCanvasGroupContainer;

        private RectTransform m_rectTransform;

        private Dictionary<string, List<StaticData.codex_entry>> m_codexGroups;

        private Dictionary<string, Sprite> m_codexSprites;

        private Dictionary<string, CodexTabView> m_tabs;

        /// <summary>
        /// Built on first use and shared by all instances. It maps each lowercase CodexType name,
        /// which is how codex_entry.group values are looked up, to the localization key that also
        /// serves as the tab id.
        /// </summary>
        private static Dictionary<string, string> s_tabsNameMapping; 

        private static Dictionary<string, string> TabsNameMapping
        {
            get
            {
                if (s_tabsNameMapping == null)
                {
                    s_tabsNameMapping = new Dictionary<string, string>
                    {
                        { CodexTabView.CodexType.WORLD.ToString().ToLower(), "CODEX.TAB.GAME_WORLD" },
                        { CodexTabView.CodexType.FAQ.ToString().ToLower(), "CODEX.TAB.FAQ" },
                        { CodexTabView.CodexType.INTERFACE.ToString().ToLower(), "CODEX.TAB.INTERFACE" },
                        { CodexTabView.CodexType.EVENTS.ToString().ToLower(), "CODEX.TAB.EVENTS" },
                        { CodexTabView.CodexType.SOCIAL.ToString().ToLower(), "CODEX.TAB.CONVERSATION" },
                    };
                }

                return s_tabsNameMapping;
            }
        }

        public CanvasGroup DeepPanelBackground
        {
            get { return m_deepPanelBackground; }
        }

        public void FadeInSameView()
        {
        }

        public void FadeIn(INavigator navigator, Transform previousPanel)
        {
            Navigator = navigator;
            gameObject.SetActive(true);

            if (m_rectTransform == null)
            {
                m_rectTransform = GetComponent<RectTransform>();
            }

            // Places the panel one full height below its rest position, so the tween slides it up
            // into view over m_animationTime.
            m_rectTransform.anchoredPosition = new Vector2(0, -m_rectTransform.rect.height);
            m_rectTransform.DOAnchorPosY(0, m_animationTime)
                .SetEase(m_easeType);

            StartCoroutine(ShowPanel(previousPanel));
        }

        private IEnumerator ShowPanel(Transform previousPanel)
        {
            // FillTabs and SelectTab read m_codexGroups, so InitData is awaited first; the extra
            // yields spread the work over several frames.
            yield return StartCoroutine(InitData());
            yield return null;

            FillTabs();
            yield return null;

            // Not awaited, so the tab selection animates while the panel fades in.
            StartCoroutine(SelectTab(SelectedTab));

            NavigationHelper.FadeIn(transform, previousPanel, m_deepPanelBackground.transform);
            m_canvasGroup.DOFade(1, m_animationTime).SetEase(m_easeType);
        }

        private IEnumerator SelectTab(string selectedTab)
        {
            // Highlights the tab, then saves it; both SelectTabView and the group lookup below
            // throw KeyNotFoundException for a key that has no tab.
            SelectTabView(selectedTab);
            yield return null;

            SelectedTab = selectedTab;
            yield return null;

            UIAnimationHelper.SmoothChangeContainerContent(m_entriesCanvasGroupContainer, m_animationTime, m_easeType, delegate
            {
                List<StaticData.codex_entry> entries = m_codexGroups[selectedTab];

                m_entriesContainer.FillContainer(entries, m_codexViewEntryPrefab,
                    delegate(StaticData.codex_entry entry, CodexEntryView view, int index)
                    {
                        Sprite sprite;
                        // An entry whose icon name matches no sprite gets a null sprite, since
                        // TryGetValue leaves the out value at its default.
                        m_codexSprites.TryGetValue(entry.icon.Value, out sprite);

                        view.SetView(sprite, LocalizedText.GetText(entry.name_key.Value));
                        // Clearing first keeps a single click handler on the button.
                        view.m_actionButton.onClick.RemoveAllListeners();
                        view.m_actionButton.onClick.AddListener(delegate()
                        {
                            UIManager.Instance().ShowDialog(m_codexWindowPrefab,
                                delegate (CodexWindow window, ModalWindow modalWindow)
                                {
                                    window.Setup(entry, modalWindow);
                                    modalWindow.SetButtonClosable(window.m_backButton);
                                });
                        });
                    });

                // Pads the grid to a multiple of three with blank cells: 7 entries give 7 % 3 = 1,
                // so 2 blanks are added for 9 cells; 6 entries add none.
                int fakeEntrieCount = (entries.Count % 3 == 0 ? 0 : 3 - entries.Count % 3);
                for (int i = 0; i < fakeEntrieCount; i++)
                {
                    m_entriesContainer.AddToContainer(m_codexViewEntryPrefab,
                        delegate (CodexEntryView view)
                        {
                            view.SetView(m_emptySprite, string.Empty);
                        });
                }
            });
        }

        private void SelectTabView(string tabId)
        {
            foreach (KeyValuePair<string, CodexTabView> tab in m_tabs)
            {
                tab.Value.Deselect();
            }

            m_tabs[tabId].Select();
        }

        private void FillTabs()
        {
            m_tabsContainer.ClearContainer();
            // Rebuilt on each call so the dictionary holds only the newly created tab views, keyed
            // by their localization keys.
            m_tabs = new Dictionary<string, CodexTabView>();
            foreach (KeyValuePair<string, List<StaticData.codex_entry>> group in m_codexGroups)
            {
                m_tabsContainer.AddToContainer(m_codexTabViewPrefab, delegate (CodexTabView view)
                {
                    // group.Key is a localization key, so the tab label is its translated text in
                    // upper case.
                    view.SetText(LocalizedText.GetText(group.Key).ToUpper());
                    view.ClearAndSetHandler(delegate ()
                    {
                        StartCoroutine(SelectTab(group.Key));
                    });

                    m_tabs.Add(group.Key, view);
                });
            }
        }

        private IEnumerator InitData()
        {
            yield return null;

            // Groups and sprites are built once per controller instance; later openings skip to
            // the end.
            if (m_codexGroups != null)
            {
                yield break;
            }

            m_codexGroups = new Dictionary<string, List<StaticData.codex_entry>>();

            foreach (KeyValuePair<long, StaticData.codex_entry> codexEntry in StaticDb.Instance.codex_entry)
            {
                string mappedTabKey = TabsNameMapping[codexEntry.Value.group.Value];
                // A group gets a tab as soon as it has any entry, even if show_in_game hides every
                // entry, so a tab's list can be empty.
                if (!m_codexGroups.ContainsKey(mappedTabKey))
                {
                    m_codexGroups.Add(mappedTabKey, new List<StaticData.codex_entry>());
                }

                if (codexEntry.Value.show_in_game.Value > 0)
                {
                    m_codexGroups[mappedTabKey].Add(codexEntry.Value);
                }
            }

            yield return null;

            m_codexSprites = new Dictionary<string, Sprite>();
            foreach (Sprite entrySprite in m_entrySprites)
            {
                // When sprites share a name, the first one in m_entrySprites is kept.
                if (m_codexSprites.ContainsKey(entrySprite.name))
                {
                    continue;
                }

                m_codexSprites.Add(entrySprite.name, entrySprite);
            }

            yield return null;
        }

        public void FadeOut()
        {
            m_rectTransform.DOAnchorPosY(-m_rectTransform.rect.height, m_animationTime)
                .SetEase(m_easeType)
                .OnComplete(delegate ()
                {
                    gameObject.SetActive(false);
                });

            // The background is hidden at once, while the panel stays active until the slide-out
            // completes.
            m_deepPanelBackground.gameObject.SetActive(false);
        }
    }
}
