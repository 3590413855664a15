/*
 * Keeps a group of up to five members in a fixed array, and the creating account always goes in
 * slot 0. Each Rc2Cl_ChangeGroupState message is handled by its state command. The command adds a
 * member, removes one, or sets or clears the ready flag of the member whose account id matches.
 * Empty slots hold null, and a removal leaves a gap that the next add fills.
 */
using UnityEngine;

using MMO.Common.NetData;

namespace MMO.Client.Unity.Allevik
{
    public class Group
    {
        /// <summary>
        /// Returns the live array, not a copy, so callers see the null gaps and any later changes.
        /// </summary>
        public MemberInfo[] Members
        { get { return m_arMembers; } }

        private MemberInfo[] m_arMembers = new MemberInfo[5];

        /// <summary>
        /// The creator starts in slot 0 with ready false.
        /// </summary>
        public Group(int iAccId, string strName)
        {
            m_arMembers[0] = new MemberInfo { accountId = iAccId, name = strName };
        }

        public void ProcessRcEvent(Rc2Cl_ChangeGroupState data)
        {
            // Any state value that is not one of the four commands is ignored.
            switch ((EGroupStateCommand)data.m_state)
            {
                case EGroupStateCommand.eADD_MEMBER:
                    {
                        // add member
                        for (int i = 0; i < m_arMembers.Length; ++i)
                        {
                            // Takes the first free slot; if all five are full the add is dropped.
                            // Nothing checks for duplicates, so one account can take two slots.
                            if (m_arMembers[i] == null)
                            {
                                m_arMembers[i] = new MemberInfo { accountId = data.m_accId, name = data.m_name };
                                break;
                            }
                        }
                        break;
                    }
                case EGroupStateCommand.eREMOVE_MEMBER:
                    {
                        for (int i = 0; i < m_arMembers.Length; ++i)
                        {
                            // Clears only the first match and does not shift the others, so later
                            // members keep their indexes.
                            if (m_arMembers[i] != null && m_arMembers[i].accountId == data.m_accId)
                            {
                                m_arMembers[i] = null;
                                break;
                            }
                        }
                        break;
                    }
                case EGroupStateCommand.eREADY:
                    {
                        for (int i = 0; i < m_arMembers.Length; ++i)
                        {
                            if (m_arMembers[i] != null && m_arMembers[i].accountId == data.m_accId)
                            {
                                // An account id that is not in the group leaves every member
                                // unchanged.
                                m_arMembers[i].ready = true;
                                break;
                            }
                        }

                        break;
                    }
                case EGroupStateCommand.eNOT_READY:
                    {
                        for (int i = 0; i < m_arMembers.Length; ++i)
                        {
                            if (m_arMembers[i] != null && m_arMembers[i].accountId == data.m_accId)
                            {
                                m_arMembers[i].ready = false;
                                break;
                            }
                        }

                        break;
                    }
            }
        }

        public class MemberInfo
        {
            public int accountId;
            public string name;
            public bool ready = false;
        }
    }



}
