/*
 * Declares the TryBuyVehicle operation. The request carries a vehicle id and three strings: order,
 * transaction and sale token. The response returns a success flag with currency totals, item and
 * vehicle ids, and slot and set values.
 */
using System; using System.Collections.Generic;
using System.Security.Cryptography;
namespace MMO.Common.Operations
{ public class TryBuyVehicle : BaseOperation
    { public override EType OpType { get { return EType.TryBuyVehicle; } }
        public class Request : OperationData
        { public int m_iVehicleId;
        public string m_strOrder; public string m_strTransaction;
        public string m_strSaleToken; }
        public class Response : OperationData
        { public bool m_bSuccess; public int m_iGolds;
        public int m_iMoney; public int m_iItemId;
        public int m_iVehicleId; public int m_slot1_type;
        public int m_slot1_count; public int m_eqsetid; }
    } }
