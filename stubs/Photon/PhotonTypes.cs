// Stand-in for the Photon client library (ExitGames.Client.Photon), written for this project from
// the calls the game makes; it is not the maker's code.
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace ExitGames.Client.Photon
{
    /// <summary>
    /// Members here take the default values 0 to 6, while Photon's StatusCode assigns fixed values
    /// of its own and has more members, so numbers cast from this enum do not match the library's.
    /// </summary>
    public enum StatusCode
    {
        Connect,
        Disconnect,
        ExceptionOnConnect,
        TimeoutDisconnect,
        DisconnectByServer,
        DisconnectByServerUserLimit,
        DisconnectByServerLogic
    }

    /// <summary>
    /// Only a label: the stand-in always talks TCP.
    /// </summary>
    public enum ConnectionProtocol
    {
        Udp,
        Tcp
    }

    public enum DebugLevel
    {
        OFF,
        ERROR,
        WARNING,
        INFO,
        ALL
    }

    /// <summary>
    /// Every method is called from inside PhotonPeer.Service, on the thread that calls it.
    /// </summary>
    public interface IPhotonPeerListener
    {
        void DebugReturn(DebugLevel level, string message);
        void OnEvent(EventData eventData);
        void OnOperationResponse(OperationResponse operationResponse);
        void OnStatusChanged(StatusCode statusCode);
    }

    /// <summary>
    /// Photon's EventData also has an indexer over Parameters; this stub has none, so values are
    /// read from Parameters directly.
    /// </summary>
    public class EventData
    {
        public byte Code;
        public Dictionary<byte, object> Parameters;

        public override string ToString()
        {
            return "Event " + Code + ": " + TextFormat.Describe(Parameters);
        }
    }

    public class OperationResponse
    {
        public byte OperationCode;
        public short ReturnCode;
        public string DebugMessage;
        public Dictionary<byte, object> Parameters;

        public override string ToString()
        {
            return "OperationResponse " + OperationCode + " ReturnCode " + ReturnCode
                + (string.IsNullOrEmpty(DebugMessage) ? "" : " (" + DebugMessage + ")")
                + ": " + TextFormat.Describe(Parameters);
        }
    }

    /// <summary>
    /// A dictionary of any keys whose indexer gives null for a missing key instead of throwing.
    /// </summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get
            {
                object value;
                return TryGetValue(key, out value) ? value : null;
            }
            set
            {
                base[key] = value;
            }
        }
    }

    internal static class TextFormat
    {
        public static string Describe(object value)
        {
            var text = new StringBuilder();
            Append(text, value);
            return text.ToString();
        }

        private static void Append(StringBuilder text, object value)
        {
            if (value == null)
            {
                text.Append("null");
            }
            else if (value is string)
            {
                text.Append('"').Append((string)value).Append('"');
            }
            else if (value is IDictionary)
            {
                text.Append('{');
                bool bFirst = true;
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    if (!bFirst)
                        text.Append(", ");
                    bFirst = false;
                    Append(text, entry.Key);
                    text.Append('=');
                    Append(text, entry.Value);
                }
                text.Append('}');
            }
            else if (value is IEnumerable)
            {
                text.Append('[');
                bool bFirst = true;
                foreach (object item in (IEnumerable)value)
                {
                    if (!bFirst)
                        text.Append(", ");
                    bFirst = false;
                    Append(text, item);
                }
                text.Append(']');
            }
            else
            {
                text.Append(value);
            }
        }
    }
}
