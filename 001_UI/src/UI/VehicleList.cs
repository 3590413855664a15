/*
 * Drives a hangar screen's vehicle carousel and its group controls. On start it hides the group
 * buttons, picks the selected vehicle for the parent screen and unlocks collection achievements
 * from the number of owned vehicles. Each frame it marks as selected the element whose view is
 * nearest the horizontal centre, plays a click when the selection moves, and shows the solo start,
 * ready, not ready and group start buttons according to group membership.
 */
using System.Collections;
using System.Collections.Generic;
using Allevik;
using UnityEngine;
using UnityEngine.UI;
using Text = UnityEngine.UI.Text;

namespace UI
{
    public class VehicleList : MonoBehaviour
    {
        public SelectCharacterScreen m_root;

        public Button m_startBtn;

        public Button m_readyBtn;
        public Button m_notReadyBtn;

        public Button m_startGroupBtn;
        public Transform m_ready;

        public Transform m_weekEventDlg;

        public Transform m_messagesView;

        /// <summary>
        /// These are the elements that Update and SetActiveVehicle search; an empty list means
        /// nothing is selected.
        /// </summary>
        private List<VehicleListElement> m_arList = new List<VehicleListElement>();
        /// <summary>
        /// Holds the element chosen by the last Update, and stays null until one is found.
        /// </summary>
        private VehicleListElement m_currentSelected;

        private AudioSource m_audio;

        IEnumerator Start()
        {
            m_readyBtn.gameObject.SetActive(false);
            m_notReadyBtn.gameObject.SetActive(false);

            m_startGroupBtn.gameObject.SetActive(false);
            m_ready.gameObject.SetActive(false);

            int iActiveVehiclesCount = 0;
            int iFullVehiclesCount = 0;

            int iSelectedId = HangarController.CurrentVehicleId;
            // Ids below 2 are raised to 2, so an unset or low current id still selects vehicle 2.
            if (iSelectedId < 2)
            {
                iSelectedId = 2;
            }

            m_root.SelectedVehicle = iSelectedId;

            var db = StaticDb.Instance;

            // Every vehicle of the data counts towards the full collection; the owned ones are active.
            foreach (var vehicle in db.vehicle.Values)
            {
                iFullVehiclesCount++;
                if (RcClient.Instance.Rc.HasVehicle(vehicle.id.Value))
                    iActiveVehiclesCount++;
            }

            // The three checks are independent, so 25 owned vehicles unlock both the first and the
            // second achievement in one pass; an empty vehicle table makes 0 >= 0 true and unlocks
            // the last one.
            if (iActiveVehiclesCount >= 10)
            {
                UM_GameServiceManager.Instance.UnlockAchievement("new_kollekcioner");
            }

            if (iActiveVehiclesCount >= 20)
            {
                UM_GameServiceManager.Instance.UnlockAchievement("advanced_kollekcioner");
            }

            if (iActiveVehiclesCount >= iFullVehiclesCount)
            {
                UM_GameServiceManager.Instance.UnlockAchievement("best_kollekcioned");
            }

            // This is fetched before the yield; Update uses it to play the click when the
            // selection changes.
            m_audio = GetComponent<AudioSource>();

            yield return null;
        }

        void OnDestroy()
        {
        }

        public void OnPressShowWeekEventDlg()
        {
            m_weekEventDlg.gameObject.SetActive(true);
        }

        /// <summary>
        /// Marks only the first element with this id as active; no match does nothing, and the
        /// other elements keep their flags.
        /// </summary>
        public void SetActiveVehicle(int iId)
        {
            foreach (var element in m_arList)
            {
                if (element.Record.id.Value == iId)
                {
                    element.IsActive = true;
                    break;
                }
            }
        }

        public void TryBuySelected()
        {
        }

        public void OnPressUpgrades()
        {
        }

        /// <summary>
        /// Refreshes the group buttons. In a group the solo start button is hidden and the player's
        /// own entry sets the ready or not ready button; a player at index 0 is the leader and gets
        /// the group start button once every non-null member is ready.
        /// </summary>
        private void UpdateGroup()
        {
            if (RcClient.Instance.Rc.Group != null)
            {
                m_startBtn.gameObject.SetActive(false);

                bool isLeader = false;

                var group = RcClient.Instance.Rc.Group;
                var members = group.Members;

                for (int i = 0; i < members.Length; i++)
                {
                    var member = members[i];
                    if (member == null)
                    {
                        continue;
                    }

                    // If the player's own entry is missing, the ready buttons keep whatever state
                    // they had before.
                    if (member.accountId == RcClient.Instance.Rc.AccountId)
                    {
                        if (i == 0)
                        {
                            isLeader = true;
                        }
                        m_readyBtn.gameObject.SetActive(!member.ready);
                        m_notReadyBtn.gameObject.SetActive(member.ready);
                        m_startGroupBtn.gameObject.SetActive(false);
                        m_startBtn.gameObject.SetActive(false);
                        break;
                    }
                }

                if (isLeader)
                {
                    foreach (var member in members)
                    {
                        if (member == null)
                        {
                            continue;
                        }

                        // One member who is not ready ends the method, leaving the group start
                        // button hidden by the loop above.
                        if (!member.ready)
                        {
                            return;
                        }
                    }
                    m_startGroupBtn.gameObject.SetActive(true);
                }
            }
            else
            {
                m_startGroupBtn.gameObject.SetActive(false);

                m_notReadyBtn.gameObject.SetActive(false);
                m_readyBtn.gameObject.SetActive(false);

                m_startBtn.gameObject.SetActive(true);
            }
        }

        private void Update()
        {
            // The messages view is visible only while unread messages remain.
            m_messagesView.gameObject.SetActive(RcClient.Instance.Rc.NotReadedMessages.Count > 0);

            VehicleListElement centred = null;
            foreach (var element in m_arList)
            {
                if (centred == null)
                {
                    centred = element;
                }
                else if (Mathf.Abs(element.ViewPos.x) < Mathf.Abs(centred.ViewPos.x))
                {
                    centred = element;
                }
            }

            // The click sound plays and the old element is deselected whenever the centred element
            // is no longer the current one; the centred element then becomes the selected one.
            if (m_currentSelected != centred)
            {
                if (m_currentSelected != null)
                {
                    m_audio.Play();
                    m_currentSelected.SetSelected(false);
                }
                m_currentSelected = centred;
                if (m_currentSelected != null)
                    m_currentSelected.SetSelected(true);
            }

            UpdateGroup();
            // Runs after UpdateGroup: out of a group the start button also needs a current vehicle.
            m_startBtn.gameObject.SetActive(RcClient.Instance.Rc.Group == null && HangarController.CurrentVehicleId > 0);
        }
    }
}
