/*
 * Shows or hides its object depending on whether the local player's team matches m_iTeamId,
 * checked again each time the rules raise onChangeLocalPlayerTeam.
 */
using UnityEngine;
using System.Collections;
using Core;

namespace Rules
{
    public class TeamVisibleChange : MonoBehaviour
    {
        public int m_iTeamId;
        public bool m_bVisibleIfFriend;
        public bool m_bVisibleIfEnamy;

        // Use this for initialization
        IEnumerator Start()
        {
            // Waits frame by frame until a rules object exists, subscribes once, and then the
            // coroutine ends.
            while (true)
            {
                while (Game.Instance.Rules == null)
                    yield return null;

                Game.Instance.Rules.onChangeLocalPlayerTeam += new System.Action(OnChangeLocalPlayerTeam);
                break;
            }

        }

        public void OnDestroy()
        {
            if (Game.Instance.Rules != null)
            {
                // A new delegate for the same instance method still removes the earlier
                // subscription, because delegate equality compares target and method.
                Game.Instance.Rules.onChangeLocalPlayerTeam -= new System.Action(OnChangeLocalPlayerTeam);
            }
        }

        void OnChangeLocalPlayerTeam()
        {
            // The enemy flag is checked first; with neither flag set the object is left as it is.
            if (m_bVisibleIfEnamy)
            {
                gameObject.SetActive(Game.Instance.Rules.LocalPlayer.Item.Team != m_iTeamId );
            }
            else if (m_bVisibleIfFriend)
            {
                gameObject.SetActive(Game.Instance.Rules.LocalPlayer.Item.Team == m_iTeamId);
            }
        }
    }
}
