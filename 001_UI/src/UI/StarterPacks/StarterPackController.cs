/*
 * Shows the starter-pack button with a countdown, and opens the pack's offer dialog once per pack
 * id. On Start the button is hidden and the server is asked which pack is on offer and how many
 * seconds are left. The same request runs again each time the server reports a purchase. Each
 * reply overwrites m_starterPackId and m_secondsLeft. TryToShowButton then restarts the timer
 * coroutine, or hides the button when the id is missing from static data, and TryToShowWindow
 * opens the dialog unless a PlayerPrefs flag for that id is already set.
 */
using DG.Tweening;
using MMO.Common;
using MMO.Common.Operations;
using StaticData;
using System.Collections;
using System.Collections.Generic;
using UI.Extensions;
using UnityEngine;
using UnityEngine.UI;
using MMO.Client.Unity.Operations;
using Allevik;
using GoogleAnalytics;

namespace UI.StarterPacks
{
    public class StarterPackController : MonoBehaviour
    {
        public RectTransform m_starterPackButton;
        public Text m_timerText;
        public StarterPackInfo m_windowPrefab;

        private int m_starterPackId = -1;
        private int m_secondsLeft;
        private Coroutine m_timerCor;

        /// <summary>
        /// Per-pack flag kept in PlayerPrefs under a key built from the current id, for example
        /// "StarterPack:Showed_5" for pack 5, stored as 1 or 0. Ids below -1 count as shown without
        /// reading prefs.
        /// </summary>
        private bool PackShowed
        {
            get
            {
                if (m_starterPackId < -1)
                    return true;

                return PlayerPrefs.GetInt("StarterPack:Showed_" + m_starterPackId, 0) > 0;
            }
            set
            {
                PlayerPrefs.SetInt("StarterPack:Showed_" + m_starterPackId, value ? 1 : 0);
                // Save writes the flag at once rather than waiting for the application to quit.
                PlayerPrefs.Save();
            }
        }

        private Dictionary<int, List<starter_pack_entry>> m_packEntries;
        /// <summary>
        /// Built on first access by grouping every static starter_pack_entry by its starter_pack_id
        /// and then cached. For example, entries a and b with pack id 1 and c with pack id 2 give
        /// {1: [a, b], 2: [c]}.
        /// </summary>
        private Dictionary<int, List<starter_pack_entry>> PackEntries
        {
            get
            {
                if (m_packEntries == null)
                {
                    m_packEntries = new Dictionary<int, List<starter_pack_entry>>();
                    foreach (var entry in StaticDb.Instance.starter_pack_entry.Values)
                    {
                        if (!m_packEntries.ContainsKey(entry.starter_pack_id.Value))
                            m_packEntries.Add(entry.starter_pack_id.Value, new List<starter_pack_entry>());

                        m_packEntries[entry.starter_pack_id.Value].Add(entry);
                    }
                }

                return m_packEntries;
            }
        }

        private void Start()
        {
            // The button stays hidden until a reply confirms a pack that exists in static data.
            m_starterPackButton.gameObject.SetActive(false);

            // Called directly to fetch the initial state, and then subscribed, so each reported
            // purchase re-queries which pack is now offered.
            OnBought();
            RcClient.Instance.Rc.OnStarterPackHasBeenBought += OnBought;
        }

        private void OnBought()
        {
            MMO.Client.Unity.Operations.Cl2Rc_TryToGetStarterPack.SendRequest(RcClient.Instance.Rc,
                (handler, ret) =>
                {
                    var casted = (MMO.Client.Unity.Operations.Cl2Rc_TryToGetStarterPack.Handler)handler;

                    // These fields are read by the button, timer and window steps below, so they
                    // must be set before those calls.
                    m_starterPackId = casted.Response.m_starter_pack_id;
                    m_secondsLeft = casted.Response.m_seconds_left;

                    TryToShowButton();
                    TryToShowWindow();
                });
        }

        void OnDestroy()
        {
            RcClient.Instance.Rc.OnStarterPackHasBeenBought -= OnBought;
        }

        void TryToShowButton()
        {
            // Stops the previous countdown so that repeated replies don't leave several coroutines
            // writing the same label.
            if (m_timerCor != null)
            {
                StopCoroutine(m_timerCor);
                m_timerCor = null;
            }

            // An id that is missing from static data hides the button and leaves no timer running.
            if (!StaticDb.Instance.starter_pack.ContainsKey(m_starterPackId))
            {
                m_starterPackButton.gameObject.SetActive(false);
                return;
            }

            m_timerCor = StartCoroutine(UpdateTimer());
            m_starterPackButton.gameObject.SetActive(true);
        }

        void TryToShowWindow()
        {
            if (PackShowed)
                return;

            ShowStarterPackWindow();

            // The flag is set even when ShowStarterPackWindow returned early for an unknown id.
            PackShowed = true;
        }

        IEnumerator UpdateTimer()
        {
            // Copies the seconds left once at start. Each tick shows the value and then decrements
            // it, so 90 is shown first and 89 one second later. The loop runs until
            // TryToShowButton stops it or the object is destroyed.
            int time = m_secondsLeft;
            while (true)
            {
                m_timerText.text = Utils.TimeUtils.Time2Str(time);
                time--;

                yield return new WaitForSeconds(1);
            }
        }

        public void ShowStarterPackWindow()
        {
            if (!StaticDb.Instance.starter_pack.ContainsKey(m_starterPackId))
            {
                m_starterPackButton.gameObject.SetActive(false);
                return;
            }

            starter_pack starter_pack = StaticDb.Instance.starter_pack[m_starterPackId];
            UIManager.Instance().ShowDialog<StarterPackInfo>(m_windowPrefab,
                (info, window) =>
                {
                    // The pack needs at least one entry in static data, because the dictionary
                    // indexer throws on a missing key.
                    info.SetData(starter_pack, PackEntries[starter_pack.id.Value]);
                    window.SetAreaClosable();
                });

        }

    }
}
