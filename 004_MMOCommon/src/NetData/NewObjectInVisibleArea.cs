/*
 * Network payload for an object entering the visible area, carrying two integer ids, a position
 * and one rotation value.
 */
namespace MMO.Common.NetData
{
    public class NewObjectInVisibleArea : Data
    {
        public int m_iGuid;
        public int m_iDbId;

        public float m_fPositionX;
        public float m_fPositionY;
        public float m_fPositionZ;
        public float m_fRotation;

        public override EDataType Type
        {
            get { return EDataType.NewObjectInVisibleArea;}
        }
    }
}
