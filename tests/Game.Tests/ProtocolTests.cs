/*
 * Round-trips protocol messages through the byte-keyed dictionaries they travel as. A request and
 * a response are written with To and read back with From. An event is read by Data.ReadData, which
 * asks an IEventDataDb for the handler of its data type. Db knows only Move and keeps the
 * ItemMoved that its handler receives.
 */
using System.Collections.Generic;
using MMO.Common;
using MMO.Common.NetData;
using MMO.Common.Operations;
using Xunit;

namespace Game.Tests
{
    public class ProtocolTests
    {
        /// <summary>
        /// Gives a handler only for Move and null for any other type.
        /// </summary>
        private class Db : IEventDataDb
        {
            public ItemMoved Moved;

            public IEventHandler Instance(EDataType type)
            {
                if (type == EDataType.Move)
                    return new MMO.Common.NetData.EventHandler<ItemMoved>(data => Moved = data);
                return null;
            }
        }

        [Fact]
        public void RequestResponseAndEventGoThroughTheDictionaryAndBack()
        {
            var request = new TryBuyVehicle.Request { m_iVehicleId = 3, m_strOrder = "order", m_strSaleToken = "sale" };
            var readRequest = new TryBuyVehicle.Request();
            readRequest.From(request.To());
            Assert.Equal(3, readRequest.m_iVehicleId);
            Assert.Equal("order", readRequest.m_strOrder);
            // m_strTransaction was never set and reads back null.
            Assert.Null(readRequest.m_strTransaction);
            Assert.Equal("sale", readRequest.m_strSaleToken);

            var response = new Cl2Rc_GetActiveStocks.Response { m_stocks = new[] { 1, 2 }, m_secondsLeft = 60 };
            var readResponse = new Cl2Rc_GetActiveStocks.Response();
            readResponse.From(response.To());
            Assert.Equal(new[] { 1, 2 }, readResponse.m_stocks);
            Assert.Equal(60, readResponse.m_secondsLeft);

            var moved = new ItemMoved { m_itemType = (byte)EItemType.Avatar, m_itemId = "a1", m_fSvVelX = 0.5f, m_bMove = true };
            var db = new Db();
            // ReadData returns the handler Db built; the data reaches Db.Moved only when Exec
            // runs.
            var handler = Data.ReadData(db, moved.To());
            Assert.True(handler.Exec());
            Assert.Equal("a1", db.Moved.m_itemId);
            Assert.Equal((byte)EItemType.Avatar, db.Moved.m_itemType);
            Assert.Equal(0.5f, db.Moved.m_fSvVelX);
            Assert.True(db.Moved.m_bMove);
        }

        [Fact]
        public void AnEventWithoutAHandlerOrTypeReadsAsNothing()
        {
            var db = new Db();
            // GameEnd has no handler in Db, and a dictionary with only key 0 has no data type, so
            // both read as null.
            Assert.Null(Data.ReadData(db, new GameEnd().To()));
            Assert.Null(Data.ReadData(db, new Dictionary<byte, object> { { 0, "a1" } }));
        }
    }
}
