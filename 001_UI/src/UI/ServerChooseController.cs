/*
 * Builds a server picker. Start shows a waiting panel and asks ServerManager to ping the servers.
 * The ping callback fills the list with one view per host across a few frames, then swaps the
 * waiting panel for the list. Each view's toggle joins this object's ToggleGroup, and switching a
 * toggle on sets ServerManager's HostArea to that host. OnDisable unregisters the toggles, empties
 * the container and stops any fill still running.
 */
using System.Collections;
using System.Collections.Generic;
using Managers;
using UI.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    namespace ChooseServer
    {

        public class ServerChooseController : MonoBehaviour
        {
            public Transform m_container;
            public ServerInfoEntryView m_viewPrefab;
            public Transform m_waitingContainer;

            /// <summary>
            /// Taken from this GameObject in Awake, so a ToggleGroup must be on the same object.
            /// </summary>
            ToggleGroup m_toggleGroup;

            readonly List<ServerInfoEntryView> m_views = new List<ServerInfoEntryView>();

            void Awake()
            {
                m_toggleGroup = GetComponent<ToggleGroup>();
            }

            private void Start()
            {
                m_container.gameObject.SetActive(false);
                m_waitingContainer.gameObject.SetActive(true);
                ServerManager.Instance.PingServers(PingIsDone);
            }

            private void PingIsDone(Dictionary<string, HostInfo> serversPing)
            {
                StartCoroutine(FillFromData(serversPing));
            }

            private IEnumerator FillFromData(Dictionary<string, HostInfo> serversPing)
            {
                // Clearing the list here means only views from this fill are unregistered later in
                // OnDisable.
                m_views.Clear();
                // The list stays hidden while the views are created between frame yields, and
                // appears only after the last one exists.
                yield return null;

                foreach (var hostInfo in serversPing.Values)
                {
                    FillHostView(hostInfo);
                }

                yield return null;

                m_container.gameObject.SetActive(true);
                m_waitingContainer.gameObject.SetActive(false);
            }

            private void FillHostView(HostInfo host)
            {
                m_container.AddToContainer<ServerInfoEntryView>(m_viewPrefab, (view) =>
                    {
                        // SetData sets the toggle's initial state before the change listener is
                        // attached, so showing the current server does not reassign HostArea.
                        view.SetData(host);
                        // Registering with the group and setting the toggle's group lets the group
                        // switch the other servers off when one is switched on.
                        m_toggleGroup.RegisterToggle(view.m_toggleButton);
                        m_views.Add(view);

                        view.m_toggleButton.onValueChanged.AddListener((bool selected) =>
                            {
                                // Switch-off events are ignored, so only the toggle being turned
                                // on changes HostArea.
                                if (!selected)
                                {
                                    return;
                                }

                                OnChangeServer(host);
                            });
                        view.m_toggleButton.group = m_toggleGroup;
                    });
            }

            private void OnChangeServer(HostInfo value)
            {
                Debug.Log("Choose server: " + value.m_host);
                ServerManager.Instance.HostArea = value.m_host;
            }

            void OnDisable()
            {
                foreach (var view in m_views)
                {
                    m_toggleGroup.UnregisterToggle(view.m_toggleButton);
                }

                m_container.ClearContainer();
                m_views.Clear();
                StopAllCoroutines();
            }

        }

    }

}
