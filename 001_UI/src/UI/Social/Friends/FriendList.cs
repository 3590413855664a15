/*
 * Keeps the friend panel in step with the client's friend list. Start builds one FriendListItem
 * per friend, then listens for state changes and removals. Any removal rebuilds the whole list,
 * whether the server announced it or ChatView confirmed it, while a state change edits a single
 * item. UpdateSort reorders the children so online friends come before offline ones. Each item
 * gets the ChatView reference so that pressing it can open a private chat.
 */
using System.Collections.Generic;
using MMO.Client.Unity.Allevik;
using MMO.Common.NetData;
using Allevik;
using UI.Social.Chat;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Social.Friends
{
    public class FriendList : MonoBehaviour 
    {
        public FriendListItem m_friendListItemPref;
        public Transform m_content;
        public ChatView m_chatView;
        void Start()
        {
            // The list is built before subscribing, so the first events update an existing list.
            FillFriendList();
            RcClient.Instance.Rc.OnChangeFriendState += OnChangeFriendState;
            RcClient.Instance.Rc.OnFriendRemove += OnFriendHasBeenRemoved;
            m_chatView.OnFriendHasBeenRemoved += OnFriendHasBeenRemoved;
        }

        /// <summary>
        /// Serves both removal sources; the id is unused because the list is rebuilt from the
        /// client's friends.
        /// </summary>
        private void OnFriendHasBeenRemoved(int friendId)
        {
            FillFriendList();
        }

        void FillFriendList()
        {
            for (int i = 0; i < m_content.childCount; i++)
                EntryPoint.AppEntry.DestroyGameObject(m_content.GetChild(i).gameObject);

            foreach (FriendInfo friend in RcClient.Instance.Rc.Friends)
            {
                FriendListItem friendItem = Instantiate(m_friendListItemPref);
                friendItem.m_chatView = m_chatView;

                friendItem.transform.SetParent(m_content, false);
                friendItem.Init(friend.id, friend.name);
                friendItem.Online = friend.online;
            }
            // Rows are created in friend list order, so sorting runs once at the end.
            UpdateSort();
        }
        /// <summary>
        /// Finds the changed friend's row by scanning the children for a matching id.
        /// </summary>
        private void OnChangeFriendState(Rc2Cl_ChangeFriendState state)
        {
            FriendListItem item = null;
            for (int i = 0; i < m_content.childCount; i++)
            {
                FriendListItem currItem = m_content.GetChild(i).GetComponent<FriendListItem>();
                if (currItem != null && currItem.Id == state.m_friendId)
                {
                    item = currItem;
                    break;
                }
            }
            if (item != null)
            {
                // No longer a friend: the row is removed without re-sorting.
                if(state.m_friend == false)
                    Destroy(item.gameObject);
                else
                {
                    // Sorting runs only when the online flag actually flipped.
                    bool changed = item.Online != state.m_online;
                    item.Online = state.m_online;
                    if (changed)
                        UpdateSort();
                }
            }
            else
            {
                // Unknown id: a new row is appended at the end without sorting.
                FriendListItem friendItem = Instantiate(m_friendListItemPref);
                friendItem.m_chatView = m_chatView;
                friendItem.transform.SetParent(m_content, false);
                friendItem.Init(state.m_friendId, state.m_name);
                friendItem.Online = state.m_online;
            }
        }

        /// <summary>
        /// Detaches every active item, then reattaches online ones before offline ones; each
        /// SetParent appends to the end, so e.g. [offline X, online Y] becomes [online Y, offline
        /// X]. Order within a group follows dictionary enumeration, and inactive items stay ahead
        /// of the reattached ones.
        /// </summary>
        void UpdateSort()
        {
            var onlineList = new Dictionary<string, FriendListItem>();
            var offlineList = new Dictionary<string, FriendListItem>();
            for (int i = 0; i < m_content.childCount; i++)
            {
                FriendListItem item = m_content.GetChild(i).GetComponent<FriendListItem>();
                // Names must be distinct among active items, as Dictionary.Add throws on a
                // repeated key.
                if (item != null && item.gameObject.activeInHierarchy)
                {
                    if (item.Online)
                        onlineList.Add(item.FriendName, item);
                    else
                        offlineList.Add(item.FriendName, item);
                }
            }

            foreach (var item in onlineList)
            {
                item.Value.transform.SetParent(null, false);
            }
            foreach (var item in offlineList)
            {
                item.Value.transform.SetParent(null, false);
            }
            foreach (var item in onlineList)
            {
                item.Value.transform.SetParent(m_content, false);
            }
            foreach (var item in offlineList)
            {
                item.Value.transform.SetParent(m_content, false);
            }
        }

        /// <summary>
        /// Pressing W re-runs the sort.
        /// </summary>
        void Update()
        {
            if (UnityEngine.Input.GetKeyDown(KeyCode.W))
                UpdateSort();
        }

        /// <summary>
        /// Drops the three subscriptions made in Start so a destroyed list is not called back.
        /// </summary>
        void OnDestroy()
        {
            RcClient.Instance.Rc.OnChangeFriendState -= OnChangeFriendState;
            RcClient.Instance.Rc.OnFriendRemove -= OnFriendHasBeenRemoved;
            m_chatView.OnFriendHasBeenRemoved -= OnFriendHasBeenRemoved;
        }
    }
}
