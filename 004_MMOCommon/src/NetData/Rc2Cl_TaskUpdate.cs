/*
 * Task progress payload holding a task id and its progress value. The parameterless constructor
 * sets both to zero.
 */
namespace MMO.Common.NetData
{
    public class Rc2Cl_TaskUpdate : Data
    {
        public int m_id;
        public int m_progress;

        public Rc2Cl_TaskUpdate() : this(0, 0)
        { }
        public Rc2Cl_TaskUpdate(int id, int progress)
        {
            m_id = id;
            m_progress = progress;
        }

        public override EDataType Type { get => EDataType.Rc2Cl_TaskUpdate; }
    }
}
