/*
 * Contracts for getting an event handler by payload type and running it.
 */
namespace MMO.Common.NetData
{
    public interface IEventHandler
    {
        Data Data { get; }
        bool Exec();
    }
    public interface IEventDataDb
    {
        IEventHandler Instance(EDataType type);
    }
}
