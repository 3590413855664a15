/*
 * Lists the player's current tasks and counts down to their expiry. OnEnable reuses the client's
 * cached tasks when their expiry is still ahead; otherwise it asks the server to refresh them
 * first. UpdateTimer shows the remaining time each second. Once the time runs out it calls
 * LoadTasks, which draws the list again and restarts the timer when the new expiry lies ahead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Allevik;
using Utils;
using UI.Extensions;
using UnityEngine;
using UnityEngine.UI;
using MMO.Client.Unity.Operations;
using MMO.Common;

namespace UI
{
    public class TasksController : MonoBehaviour
    {
        public TaskEntryView m_taskEntryPrefab;
        public Transform m_container;
        public Transform m_loadingContainer;
        public Text m_timer;

        /// <summary>
        /// Handle of the running timer, kept so a restart can stop the old one and only one
        /// countdown updates m_timer.
        /// </summary>
        Coroutine m_timerCoroutine;
        
        void OnEnable()
        {
            if (RcClient.Instance.Rc.TasksExpires > DateTime.UtcNow)
            {
                StartUpdateTimer();
                CreateTasksView();
                return;
            }
            LoadTasks();
        }

        void LoadTasks()
        {
            // The loading panel stays visible until the server replies.
            m_loadingContainer.gameObject.SetActive(true);
            Cl2Rc_TryToRefreshTasks.SendRequest(RcClient.Instance.Rc, (handler, ret) =>
            {
                m_loadingContainer.gameObject.SetActive(false);
                // A failed refresh, or an expiry already due, would end the timer at once and
                // ask again without pause; the next OnEnable asks instead.
                if (RcClient.Instance.Rc.TasksExpires > DateTime.UtcNow)
                    StartUpdateTimer();
                CreateTasksView();
            });
        }

        void CreateTasksView()
        {
            // Existing rows are cleared first, so each call rebuilds the list rather than
            // appending to it.
            m_container.ClearContainer();
            foreach (var task in RcClient.Instance.Rc.Tasks)
            {
                // Copied for the lambda, so each row captures its own entry.
                var it = task;
                m_container.AddToContainer(m_taskEntryPrefab, (TaskEntryView view) =>
                {
                    view.SetView(it.Key, it.Value, RcClient.Instance.Rc.DoneTasks.Contains(it.Key));
                });
            }
        }

        void StartUpdateTimer()
        {
            if (m_timerCoroutine != null)
                StopCoroutine(m_timerCoroutine);

            m_timerCoroutine = StartCoroutine(UpdateTimer());
        }

        IEnumerator UpdateTimer()
        {
            // Ticks once a second. When the expiry passes, LoadTasks fetches new tasks and
            // restarts this timer if they expire later.
            while (RcClient.Instance.Rc.TasksExpires >= DateTime.UtcNow)
            {
                var deltaTime = RcClient.Instance.Rc.TasksExpires - DateTime.UtcNow;
                m_timer.text = TimeUtils.TimeSpanToFormatString(deltaTime, true);
                yield return new WaitForSeconds(1f);
            }
            LoadTasks();
        }
    }
}
