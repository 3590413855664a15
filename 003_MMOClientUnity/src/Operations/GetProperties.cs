/*
 * SendRequest fills a plain base handler with the item's id, its type as a byte and the revision,
 * then passes it to NetGame.RequestOperation with a null callback.
 */
using MMO.Common.Operations;

namespace MMO.Client.Unity.Operations
{
    /// <summary>
    /// The properties come back as an ItemProperties event.
    /// </summary>
    public class GetProperties : MMO.Common.Operations.GetProperties
    {
        public static ClBaseOperationHandler<Request, Response> SendRequest(NetGame game, Item item, int iRevision)
        {
            var handler = new ClBaseOperationHandler<Request, Response>(new Request(), new Response());
            handler.Request.m_itemId = item.Id;
            // The cast keeps only the low 8 bits, so a Type value of 300 would go out as 44.
            handler.Request.m_itemType = (byte)item.Type;
            handler.Request.m_revision = iRevision;
            game.RequestOperation(EType.GetProperties, handler, null);
            return handler;
        }
    }
}
