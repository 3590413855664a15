/*
 * Displays the player's group as a row of slots that fades in when a group exists and hides when
 * it does not. On enable, and on every group state message, the slots are redrawn from the
 * client's current Group. A create message also starts the fade-in, and a delete message hides the
 * panel at once. The exit button sends an exit request and leaves the view to the state message
 * that follows.
 */
namespace UI.Group
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.Events;
    using Allevik;
    using MMO.Common.Operations;
    using MMO.Common.NetData;
    using MMO.Client.Unity;
    using MMO.Client.Unity.Operations;
    using Cl2Rc_GroupAction = MMO.Client.Unity.Operations.Cl2Rc_GroupAction;


    public class GroupDlg : MonoBehaviour
    {
        public GroupSlot[] m_arSlots;
        public CanvasGroup  m_canvasGroup;

        void OnEnable()
        {
            // The panel starts hidden and cannot be used until AnimateShow finishes the fade.
            m_canvasGroup.interactable = false;
            m_canvasGroup.alpha = 0f;
            RcClient.Instance.Rc.OnChangeGroupState += OnChangeGroupState;
            RebuildGroupView();

            MMO.Client.Unity.Allevik.Group grp = RcClient.Instance.Rc.Group;
            if (grp != null)
            {
                StartCoroutine(AnimateShow());
            }
        }

        void OnDisable()
        {
            RcClient.Instance.Rc.OnChangeGroupState -= OnChangeGroupState;
        }

        public void OnPressExitGroup()
        {
            Cl2Rc_GroupAction.SendRequest(RcClient.Instance.Rc, EGroupAction.eEXIT, null);
        }

        private void OnChangeGroupState(Rc2Cl_ChangeGroupState state)
        {
            EGroupStateCommand command = (EGroupStateCommand)state.m_state;
            switch (command)
            {
            case EGroupStateCommand.eCREATE_GROUP:
                CreateGroup(state);
                break;
            case EGroupStateCommand.eDELETE_GROUP:
                DeleteGroup(state);
                break;
            }

            // Runs for every state command, including those the switch ignores, so other changes
            // to the members are redrawn too.
            RebuildGroupView();
        }

        private void CreateGroup(Rc2Cl_ChangeGroupState state)
        {
            StartCoroutine(AnimateShow());
        }
        private void DeleteGroup(Rc2Cl_ChangeGroupState state)
        {
            m_canvasGroup.interactable = false;
            m_canvasGroup.alpha = 0f;
        }

        private void RebuildGroupView()
        {
            MMO.Client.Unity.Allevik.Group grp = RcClient.Instance.Rc.Group;
            if (grp == null)
            {
                m_canvasGroup.interactable = false;
                m_canvasGroup.alpha = 0f;
                return;
            }
            
            // Slot i mirrors member i: a null member shows a free slot, otherwise the slot shows
            // the member's name, account id and ready flag.
            for (int i = 0; i < grp.Members.Length; ++i)
            {
                if (grp.Members[i] == null)
                {
                    m_arSlots[i].SetFree();
                }
                else
                {
                    m_arSlots[i].SetFull(grp.Members[i].name, grp.Members[i].accountId, grp.Members[i].ready);
                }
            }
        }

        private IEnumerator AnimateShow()
        {
            while (true)
            {
                // Adds 0.05 alpha every 0.05 seconds, so a fade from zero takes about twenty
                // steps, roughly one second. The 0.99 threshold allows for float rounding, and
                // alpha is then snapped to 1.
                yield return new WaitForSeconds(0.05f);
                m_canvasGroup.alpha += 0.05f;
                if (m_canvasGroup.alpha >= 0.99f)
                {
                    break;
                }
            }

            m_canvasGroup.interactable = true;
            m_canvasGroup.alpha = 1f;
        }
    }
}
