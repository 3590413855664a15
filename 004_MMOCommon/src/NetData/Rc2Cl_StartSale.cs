/*
 * Sale start payload pairing a token string with a vehicle id. The defaults are an empty token and
 * vehicle 0.
 */
using System;

namespace MMO.Common.NetData
{
    public class Rc2Cl_StartSale : Data
    {
        public Rc2Cl_StartSale() : this("", 0)
        {}
        public Rc2Cl_StartSale(string token, int vehicleId)
        {
            m_saleToken = token;
            m_vehicleId = vehicleId;
        }
        public string m_saleToken;
        public int m_vehicleId;
        public override EDataType Type
        {
            get
            {
                return EDataType.Rc2Cl_StartSale;
            }
        }
	}
}
