using System.Collections.Generic;
using MMO.Common.Operations;

namespace MMO.Common.NetData
{
    /// <summary>
    /// Base of every event. Travels as a dictionary of its public fields (as OperationData does),
    /// with its type under ParameterKey.Type.
    /// </summary>
    public abstract class Data
    {
        public abstract EDataType Type { get; }

        public Dictionary<byte, object> To()
        {
            var data = OperationData.Write(this);
            data[(byte)ParameterKey.Type] = (byte)Type;
            return data;
        }

        /// <summary>
        /// Gives the handler that the db has for the event's type, holding the event read from the
        /// parameters, or null when the type is missing or has no handler.
        /// </summary>
        public static IEventHandler ReadData(IEventDataDb db, Dictionary<byte, object> parameters)
        {
            object type;
            if (!parameters.TryGetValue((byte)ParameterKey.Type, out type) || !(type is byte))
                return null;

            var handler = db.Instance((EDataType)(byte)type);
            if (handler == null)
                return null;

            OperationData.Read(handler.Data, parameters);
            return handler;
        }
    }

    /// <summary>
    /// Holds a new event of type T and passes it to the action on Exec.
    /// </summary>
    public class EventHandler<T> : IEventHandler where T : Data, new()
    {
        private readonly T m_data = new T();
        private readonly System.Action<T> m_action;

        public EventHandler(System.Action<T> action)
        {
            m_action = action;
        }

        public Data Data
        {
            get { return m_data; }
        }

        public bool Exec()
        {
            m_action(m_data);
            return true;
        }
    }
}
