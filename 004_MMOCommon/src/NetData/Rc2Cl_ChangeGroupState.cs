/*
 * Group change payload: an account id, a command code and a name. The command enum is stored as a
 * plain byte field, not as the enum type.
 */
using System;

namespace MMO.Common.NetData
{
    public enum EGroupStateCommand : byte
    {
        eCREATE_GROUP = 0,
        eDELETE_GROUP = 1,
        eADD_MEMBER = 2,
        eREMOVE_MEMBER = 3,
        eREADY = 4,
        eNOT_READY = 5,
        eSTART_LOBBY = 6
	}

    public class Rc2Cl_ChangeGroupState : Data
    {
        /// <summary>
        /// The default command is eNOT_READY, which is 5, so a default instance does not hold state
        /// 0.
        /// </summary>
        public Rc2Cl_ChangeGroupState()
            : this(0, EGroupStateCommand.eNOT_READY, "")
        { }
        public Rc2Cl_ChangeGroupState(int accId, EGroupStateCommand eState, string strName)
        {
            m_accId = accId;
            // The cast stores the enum's byte value; for example eREMOVE_MEMBER becomes 3.
            m_state = (byte)eState;
            m_name = strName;
        }
        public int m_accId;
        public byte m_state;
        public string m_name;
        public override EDataType Type { get { return EDataType.Rc2Cl_ChangeGroupState; } }
	}
}
