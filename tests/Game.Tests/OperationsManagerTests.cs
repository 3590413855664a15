/*
 * Checks a Peer's operations manager on its own. The listener ignores everything and no connection
 * is made, so requests are only recorded and responses are fed in by hand through
 * OnOperationResponsed. One test shows that a type with no registered operation is refused. The
 * other shows that a response reaches the handler and callback of the request whose id it carries,
 * and is then forgotten.
 */
using System.Collections.Generic;
using ExitGames.Client.Photon;
using MMO.Client.Unity;
using MMO.Common;
using MMO.Common.Operations;
using Xunit;

namespace Game.Tests
{
    public class OperationsManagerTests
    {
        private class NoListener : IPhotonPeerListener
        {
            public void DebugReturn(DebugLevel level, string message) { }
            public void OnEvent(EventData eventData) { }
            public void OnOperationResponse(OperationResponse operationResponse) { }
            public void OnStatusChanged(StatusCode statusCode) { }
        }

        [Fact]
        public void AnUnregisteredOperationIsRefused()
        {
            // The Peer is never connected; only its OpManager is used.
            var manager = new Peer(new NoListener(), ConnectionProtocol.Udp, false).OpManager;
            var handler = new ClBaseOperationHandler<Move.Request, Move.Response>(new Move.Request(), new Move.Response());
            // Nothing was registered for Move, so the request returns false.
            Assert.False(manager.RequestOperation(EType.Move, handler, null));
        }

        [Fact]
        public void AResponseReachesTheHandlerOfItsOwnRequestOnce()
        {
            var manager = new Peer(new NoListener(), ConnectionProtocol.Udp, false).OpManager;
            manager.Register(new MMO.Client.Unity.Operations.Move());
            var first = new ClBaseOperationHandler<Move.Request, Move.Response>(new Move.Request(), new Move.Response());
            var second = new ClBaseOperationHandler<Move.Request, Move.Response>(new Move.Request(), new Move.Response());
            var answered = new List<IOperationHandler>();
            manager.RequestOperation(EType.Move, first, (handler, ret) => answered.Add(handler));
            manager.RequestOperation(EType.Move, second, (handler, ret) => answered.Add(handler));

            var response = new Move.Response { m_bSuccess = true }.To();
            // In this new manager the second request holds id 2, as the Same assert on answered[0]
            // confirms.
            response[(byte)OperationEnvData.OperationId] = 2;
            Assert.True(manager.OnOperationResponsed(EType.Move, response, ReturnCode.Ok));
            Assert.Same(second, answered[0]);
            Assert.True(second.Response.m_bSuccess);
            // The first handler's response is untouched, so only the matched request reads the
            // data.
            Assert.False(first.Response.m_bSuccess);

            // The same response a second time returns false and calls no callback, so the request
            // was dropped once answered.
            Assert.False(manager.OnOperationResponsed(EType.Move, response, ReturnCode.Ok));
            Assert.Single(answered);
        }
    }
}
