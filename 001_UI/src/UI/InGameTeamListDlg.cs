/*
 * Shows one scoreboard row per player item with name, kills, deaths and level, and sorts each row
 * into the local player's team list or the enemy list. TeamListDlg instantiates a row for each
 * connected item and calls Init. Init subscribes the row to the item's change and destroy events
 * and to the rules' team-change event. Later changes refresh only the texts whose cached value
 * differs, and then reparent the row by comparing the item's team with the local player's.
 * TeamListDlg also fades its CanvasGroup in and out.
 */
using System.Collections;
using MMO.Client.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
	public class InGameTeamListElement : MonoBehaviour
	{
		public Text m_name;
		public Text m_kills;
		public Text m_death;
		public Text m_level;

		Item	m_item;
		RectTransform	m_myTeamList;
		RectTransform	m_enamyTeamList;
		int m_storedXp;
		int m_storedKills;
		int m_storedDeath;
		string m_storedName;

		/// <summary>
		/// Unity also runs this during Instantiate, before Init has set m_item, which is why it
		/// returns early on null. Init calls it again to fill the texts.
		/// </summary>
		void OnEnable()
		{
			if (m_item == null)
				return;
			var avatar = m_item as MMO.Client.Unity.Items.AvatarItem;
			if (avatar != null)
			{
				m_name.text = Core.Game.Instance.LocalizeString(m_item.Name, m_item.IsAi);
				m_kills.text = avatar.KillsStats.ToString();
				m_death.text = avatar.DeathStats.ToString();
				m_level.text = Core.Game.Instance.Xp2LevelName(avatar.Xp);
			}
		}

		/// <summary>
		/// Handlers are removed only while Rules still exists, and the item handlers only inside
		/// that same check.
		/// </summary>
		void OnDestroy()
		{
			if (Core.Game.Instance.Rules != null)
			{
				Core.Game.Instance.Rules.onChangeLocalPlayerTeam -= OnLocalPlayerChangeTeam;
				if (m_item != null)
				{
					m_item.OnDestroy -= OnItemDestroy;
					m_item.PropertyChanged -= OnPropChanged;
					m_item.SetProperty -= OnSetProperty;
				}
			}
		}

		/// <summary>
		/// m_item must be set before OnEnable is called, since OnEnable does nothing without it.
		/// Init does not parent the row: it is placed only when ChangeUIInfo or
		/// OnLocalPlayerChangeTeam runs.
		/// </summary>
		public void Init(Item item, RectTransform myTeam, RectTransform enamyTeam)
		{
			m_item = item;
			m_item.OnDestroy += OnItemDestroy;
			m_item.PropertyChanged += OnPropChanged;
			m_item.SetProperty += OnSetProperty;
			m_myTeamList = myTeam;
			m_enamyTeamList = enamyTeam;
			OnEnable();
			Core.Game.Instance.Rules.onChangeLocalPlayerTeam += OnLocalPlayerChangeTeam;
		}
		void OnSetProperty(Item item)
		{
			ChangeUIInfo();
		}

		void OnPropChanged(Item item, MMO.Common.ItemFields field, object value)
		{
			ChangeUIInfo();
		}

		/// <summary>
		/// Writes only the texts whose cached value changed. The name is written while m_storedName
		/// is empty and the level while m_storedXp is 0, so once a nonzero xp is cached, later xp
		/// changes do not update the level here. Kills and deaths start cached as 0, so a value of
		/// 0 keeps the text OnEnable wrote.
		/// </summary>
		void ChangeUIInfo()
		{
			MMO.Client.Unity.Items.AvatarItem avatar = m_item as MMO.Client.Unity.Items.AvatarItem;
			if (avatar == null)
				return;
			if (string.IsNullOrEmpty(m_storedName))
			{
				string name = Core.Game.Instance.LocalizeString(m_item.Name, m_item.IsAi);
				m_name.text = name;
				m_storedName = name;
			}

			if (m_storedKills != avatar.KillsStats)
			{
				m_kills.text = avatar.KillsStats.ToString();
				m_storedKills = avatar.KillsStats;
			}
			if (m_storedDeath != avatar.DeathStats)
			{
				m_death.text = avatar.DeathStats.ToString();
				m_storedDeath = avatar.DeathStats;
			}

			if (m_storedXp == 0 )
			{
				m_level.text = Core.Game.Instance.Xp2LevelName(avatar.Xp);
				m_storedXp = avatar.Xp;
			}

			// Like the reparenting step below, compares only while the local player has its item.
			if (transform.parent != null && Core.Game.Instance.Rules.LocalPlayer != null && Core.Game.Instance.Rules.LocalPlayer.Item != null)
			{
				// The row already sits under the list that matches its team relative to the local
				// player, so SetParent is skipped.
				if (transform.parent == (m_item.Team == Core.Game.Instance.Rules.LocalPlayer.Item.Team ? m_myTeamList : m_enamyTeamList))
					return;
			}
			
			// With worldPositionStays false, the row keeps its local layout values instead of its
			// world position.
			if (Core.Game.Instance.Rules.LocalPlayer != null)			
				if ( Core.Game.Instance.Rules.LocalPlayer.Item != null)
				transform.SetParent(m_item.Team == Core.Game.Instance.Rules.LocalPlayer.Item.Team ? m_myTeamList : m_enamyTeamList, false);
		}

		void OnLocalPlayerChangeTeam()
		{
			if (m_item == null)
				return;
			if (m_item.Team == Core.Game.Instance.Rules.LocalPlayer.Item.Team)
			{
				transform.SetParent(m_myTeamList, false);
			}
			else
			{
				transform.SetParent(m_enamyTeamList, false);
			}
		}

		/// <summary>
		/// m_item is cleared first so that OnEnable and OnLocalPlayerChangeTeam return early, and
		/// then the row is destroyed through EntryPoint with delay 0.
		/// </summary>
		void OnItemDestroy(Item item)
		{
			m_item = null;
			EntryPoint.AppEntry.DestroyGameObject(gameObject, 0);
		}


	}
	public class TeamListDlg : MonoBehaviour
	{
		public CanvasGroup m_group;
		public RectTransform m_myTeamList;
        public RectTransform m_enamyTeamList;

		public InGameTeamListElement	m_elementPref;

		/// <summary>
		/// Creates one row per connected item; Init and later updates decide which list the row
		/// joins.
		/// </summary>
		public void OnConnectPlayer(Item item)
		{
			InGameTeamListElement el = Instantiate<InGameTeamListElement>(m_elementPref);
			el.Init(item, m_myTeamList, m_enamyTeamList);
		}

		/// <summary>
		/// The object is activated before the coroutine starts, since a coroutine cannot start on
		/// an inactive object; a fade still running is stopped first.
		/// </summary>
		public void Show(bool bShow)
		{
			if (bShow)
				gameObject.SetActive(true);
			StopAllCoroutines();
			StartCoroutine(AnimateShow(bShow));
		}

		/// <summary>
		/// Changes alpha by 0.1 every 0.05 s and tests after each change, so at least one step
		/// always runs. From 0, showing takes nine steps (about 0.45 s) to reach 0.9 and then snaps
		/// to 1. Hiding from 1 stops near 0.1 and deactivates the object instead of reaching 0.
		/// </summary>
		IEnumerator AnimateShow(bool bShow)
		{
			while (true)
			{
				yield return new WaitForSeconds(0.05f);
				if (bShow)
				{
					m_group.alpha += 0.1f;
					if (m_group.alpha >= 0.90f)
						break;
				}
				else
				{
					m_group.alpha -= 0.1f;
					if (m_group.alpha <= 0.1f)
						break;
				}
			}
			if (bShow)
				m_group.alpha = 1;
			else
				gameObject.SetActive(false);
		}

	}
}
