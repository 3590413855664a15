/*
 * Client side of the vehicle purchase operation. SendRequest creates a Handler bound to an Rc and
 * fills the request with the vehicle id, order id, signature and sale token. It then hands the
 * handler to Rc.RequestOperation together with an optional finish callback. When a successful
 * response comes back, OnStart builds a new item record from it. It adds that item to the Rc, sets
 * gold and money to the server's totals, refreshes the derived counts and raises
 * OnItemHasBeenBought.
 */
using System;
using ExitGames.Client.Photon;
using MMO.Common;
using MMO.Common.Operations;
using MMO.Client.Unity;
using MMO.Client.Unity.Allevik;

namespace MMO.Client.Unity.Operations
{
    public class TryBuyVehicle : MMO.Common.Operations.TryBuyVehicle
    {
        public class Handler : ClBaseOperationHandler<TryBuyVehicle.Request, TryBuyVehicle.Response>
        {
            /// <summary>
            /// The client state object that receives the bought item and the new balances.
            /// </summary>
            private Rc m_rc;

            public Handler(Rc rc) : base(new TryBuyVehicle.Request(), new TryBuyVehicle.Response())
            {
                m_rc = rc;
            }

            public override EOpRet OnStart()
            {
                // Only a successful purchase changes client state. OnStart still returns SUCCESS
                // either way, so the outcome of the buy is read from Response.m_bSuccess, not from
                // the return value.
                if (Response.m_bSuccess)
                {
                    // All four upgrades start at 0. Only equipment slot 1 takes its count and type
                    // from the response; slots 2 to 4 get a count of 0 and a default-constructed
                    // type.
                    StaticData.item item = new StaticData.item
                    {
                        id              = new Sql2Cs.Variant<System.Int32>(Response.m_iItemId),
                        vehicle_id           = new Sql2Cs.Variant<System.Int32>(Response.m_iVehicleId),
                        upgrade_armor        = new Sql2Cs.Variant<System.Int32>(0),
                        upgrade_engine       = new Sql2Cs.Variant<System.Int32>(0),
                        upgrade_gun          = new Sql2Cs.Variant<System.Int32>(0),
                        upgrade_tower        = new Sql2Cs.Variant<System.Int32>(0),
                        equipment_set_id    = new Sql2Cs.Variant<System.Int32>(Response.m_eqsetid),
                        eq_slot1_count       = new Sql2Cs.Variant<System.Int32>(Response.m_slot1_count),
                        eq_slot1_type        = new Sql2Cs.Variant<System.Int32>(Response.m_slot1_type),
                        eq_slot2_count       = new Sql2Cs.Variant<System.Int32>(0),
                        eq_slot2_type        = new Sql2Cs.Variant<System.Int32>(),
                        eq_slot3_count       = new Sql2Cs.Variant<System.Int32>(0),
                        eq_slot3_type        = new Sql2Cs.Variant<System.Int32>(),
                        eq_slot4_count       = new Sql2Cs.Variant<System.Int32>(0),
                        eq_slot4_type        = new Sql2Cs.Variant<System.Int32>()
                    };

                    m_rc.AddItem(item, true);
                    // The balances are overwritten with the server's values rather than adjusted
                    // on the client.
                    m_rc.Golds = Response.m_iGolds;
                    m_rc.Money = Response.m_iMoney;
                    m_rc.RefreshSlotCountForVehicleList();
                    m_rc.RefreshVehicleEquipmentsCount();

                    // The event is null-checked because it may have no subscribers.
                    if (m_rc.OnItemHasBeenBought != null)
                        m_rc.OnItemHasBeenBought(item);
                }
                return EOpRet.SUCCESS;
            }
        }

        /// <summary>
        /// Returns the handler, so the caller can read its Response once the operation has been
        /// handled.
        /// </summary>
        public static Handler SendRequest(Rc rc, int iVehicleId, string orderId, string signature, string strSaleToken, Action<IOperationHandler, EOpRet> callback = null)
        {
            Handler handler = new Handler(rc);

            handler.Request.m_iVehicleId        = iVehicleId;
            handler.Request.m_strOrder          = orderId;
            handler.Request.m_strTransaction    = signature;
            handler.Request.m_strSaleToken      = strSaleToken;

            rc.RequestOperation(Common.Operations.EType.TryBuyVehicle, handler, callback);

            return handler;
        }
    }
}
