// Stand-in for the Photon client library (ExitGames.Client.Photon), written for this project; it is
// not the maker's code. This file holds the project's own wire format, shared by the client peer
// and the server stand-in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ExitGames.Client.Photon
{
    public enum WireMessageKind : byte
    {
        Init = 1,
        OperationRequest = 2,
        OperationResponse = 3,
        Event = 4,
        Ping = 5,
        Pong = 6
    }

    /// <summary>
    /// One message of any kind; each kind uses only some of the fields:
    /// Init - ApplicationName; OperationRequest and Event - Code, Parameters;
    /// OperationResponse - Code, ReturnCode, DebugMessage, Parameters;
    /// Ping - ClientTime; Pong - ClientTime, ServerTime.
    /// </summary>
    public class WireMessage
    {
        public WireMessageKind Kind;
        public byte Code;
        public short ReturnCode;
        public string DebugMessage;
        public string ApplicationName;
        public Dictionary<byte, object> Parameters;
        public int ClientTime;
        public int ServerTime;

        public override string ToString()
        {
            return Kind + " " + Code + ": " + TextFormat.Describe(Parameters);
        }
    }

    /// <summary>
    /// A frame is a 4-byte little-endian body length, then the body: the kind byte and the fields of
    /// that kind. Values are written with a type tag, containers with the tags of their element types,
    /// so that they read back as the same closed types.
    /// </summary>
    public static class WireFormat
    {
        private const byte TagNull = 0;
        private const byte TagObject = 1;
        private const byte TagByte = 2;
        private const byte TagBool = 3;
        private const byte TagShort = 4;
        private const byte TagInt = 5;
        private const byte TagLong = 6;
        private const byte TagFloat = 7;
        private const byte TagDouble = 8;
        private const byte TagString = 9;
        private const byte TagArray = 10;
        private const byte TagHashtable = 11;
        private const byte TagDictionary = 12;
        private const byte TagList = 13;

        private static readonly Type[] s_simpleTypes =
        {
            null, typeof(object), typeof(byte), typeof(bool), typeof(short), typeof(int), typeof(long),
            typeof(float), typeof(double), typeof(string)
        };

        /// <summary>
        /// Photon's client speaks its own binary protocol with different framing and type codes, so
        /// frames written here reach only a peer or server using this same format, never a real
        /// Photon server.
        /// </summary>
        public static void WriteMessage(Stream stream, WireMessage message)
        {
            var body = new MemoryStream();
            var writer = new BinaryWriter(body, Encoding.UTF8);
            writer.Write((byte)message.Kind);
            switch (message.Kind)
            {
                case WireMessageKind.Init:
                    WriteValue(writer, message.ApplicationName);
                    break;
                case WireMessageKind.OperationRequest:
                case WireMessageKind.Event:
                    writer.Write(message.Code);
                    WriteValue(writer, message.Parameters);
                    break;
                case WireMessageKind.OperationResponse:
                    writer.Write(message.Code);
                    writer.Write(message.ReturnCode);
                    WriteValue(writer, message.DebugMessage);
                    WriteValue(writer, message.Parameters);
                    break;
                case WireMessageKind.Ping:
                    writer.Write(message.ClientTime);
                    break;
                case WireMessageKind.Pong:
                    writer.Write(message.ClientTime);
                    writer.Write(message.ServerTime);
                    break;
                default:
                    throw new NotSupportedException("Unknown message kind " + message.Kind);
            }
            writer.Flush();

            int length = (int)body.Length;
            var frame = new byte[4 + length];
            frame[0] = (byte)length;
            frame[1] = (byte)(length >> 8);
            frame[2] = (byte)(length >> 16);
            frame[3] = (byte)(length >> 24);
            Array.Copy(body.GetBuffer(), 0, frame, 4, length);
            stream.Write(frame, 0, frame.Length);
            stream.Flush();
        }

        /// <summary>
        /// Gives null when the stream ends before a new frame; throws when it ends inside one.
        /// The Parameters of a read message are never null.
        /// </summary>
        public static WireMessage ReadMessage(Stream stream)
        {
            var header = new byte[4];
            int got = ReadFully(stream, header);
            if (got == 0)
                return null;
            if (got < header.Length)
                throw new EndOfStreamException("Stream ended inside a frame header");

            int length = header[0] | (header[1] << 8) | (header[2] << 16) | (header[3] << 24);
            if (length < 1)
                throw new InvalidDataException("Bad frame length " + length);
            var body = new byte[length];
            if (ReadFully(stream, body) < length)
                throw new EndOfStreamException("Stream ended inside a frame");

            var reader = new BinaryReader(new MemoryStream(body), Encoding.UTF8);
            var message = new WireMessage();
            message.Kind = (WireMessageKind)reader.ReadByte();
            switch (message.Kind)
            {
                case WireMessageKind.Init:
                    message.ApplicationName = (string)ReadValue(reader);
                    break;
                case WireMessageKind.OperationRequest:
                case WireMessageKind.Event:
                    message.Code = reader.ReadByte();
                    message.Parameters = (Dictionary<byte, object>)ReadValue(reader);
                    break;
                case WireMessageKind.OperationResponse:
                    message.Code = reader.ReadByte();
                    message.ReturnCode = reader.ReadInt16();
                    message.DebugMessage = (string)ReadValue(reader);
                    message.Parameters = (Dictionary<byte, object>)ReadValue(reader);
                    break;
                case WireMessageKind.Ping:
                    message.ClientTime = reader.ReadInt32();
                    break;
                case WireMessageKind.Pong:
                    message.ClientTime = reader.ReadInt32();
                    message.ServerTime = reader.ReadInt32();
                    break;
                default:
                    throw new InvalidDataException("Unknown message kind " + message.Kind);
            }
            if (message.Parameters == null)
                message.Parameters = new Dictionary<byte, object>();
            return message;
        }

        /// <summary>
        /// Writes a type tag and the value. A boxed enum goes as its underlying integral value.
        /// </summary>
        public static void WriteValue(BinaryWriter writer, object value)
        {
            if (value == null)
            {
                writer.Write(TagNull);
                return;
            }

            Type type = value.GetType();
            if (type.IsEnum)
            {
                type = Enum.GetUnderlyingType(type);
                value = Convert.ChangeType(value, type);
            }

            byte tag = SimpleTag(type);
            switch (tag)
            {
                case TagByte: writer.Write(tag); writer.Write((byte)value); return;
                case TagBool: writer.Write(tag); writer.Write((bool)value); return;
                case TagShort: writer.Write(tag); writer.Write((short)value); return;
                case TagInt: writer.Write(tag); writer.Write((int)value); return;
                case TagLong: writer.Write(tag); writer.Write((long)value); return;
                case TagFloat: writer.Write(tag); writer.Write((float)value); return;
                case TagDouble: writer.Write(tag); writer.Write((double)value); return;
                case TagString: writer.Write(tag); writer.Write((string)value); return;
            }

            if (value is Hashtable)
            {
                var table = (Hashtable)value;
                writer.Write(TagHashtable);
                writer.Write(table.Count);
                foreach (KeyValuePair<object, object> entry in table)
                {
                    WriteValue(writer, entry.Key);
                    WriteValue(writer, entry.Value);
                }
            }
            else if (IsVector(type))
            {
                var array = (Array)value;
                writer.Write(TagArray);
                WriteType(writer, type.GetElementType());
                writer.Write(array.Length);
                foreach (object item in array)
                    WriteValue(writer, item);
            }
            else if (IsGeneric(type, typeof(Dictionary<,>)))
            {
                var dictionary = (IDictionary)value;
                Type[] args = type.GetGenericArguments();
                writer.Write(TagDictionary);
                WriteType(writer, args[0]);
                WriteType(writer, args[1]);
                writer.Write(dictionary.Count);
                foreach (DictionaryEntry entry in dictionary)
                {
                    WriteValue(writer, entry.Key);
                    WriteValue(writer, entry.Value);
                }
            }
            else if (IsGeneric(type, typeof(List<>)))
            {
                var list = (IList)value;
                writer.Write(TagList);
                WriteType(writer, type.GetGenericArguments()[0]);
                writer.Write(list.Count);
                foreach (object item in list)
                    WriteValue(writer, item);
            }
            else
            {
                throw new NotSupportedException("WireFormat cannot write a value of type " + type.FullName);
            }
        }

        public static object ReadValue(BinaryReader reader)
        {
            byte tag = reader.ReadByte();
            switch (tag)
            {
                case TagNull: return null;
                case TagByte: return reader.ReadByte();
                case TagBool: return reader.ReadBoolean();
                case TagShort: return reader.ReadInt16();
                case TagInt: return reader.ReadInt32();
                case TagLong: return reader.ReadInt64();
                case TagFloat: return reader.ReadSingle();
                case TagDouble: return reader.ReadDouble();
                case TagString: return reader.ReadString();
                case TagHashtable:
                {
                    var table = new Hashtable();
                    int count = ReadCount(reader);
                    for (int i = 0; i < count; ++i)
                    {
                        object key = ReadValue(reader);
                        table.Add(key, ReadValue(reader));
                    }
                    return table;
                }
                case TagArray:
                {
                    Type elementType = ReadType(reader);
                    var array = Array.CreateInstance(elementType, ReadCount(reader));
                    for (int i = 0; i < array.Length; ++i)
                        array.SetValue(ReadValue(reader), i);
                    return array;
                }
                case TagDictionary:
                {
                    Type keyType = ReadType(reader);
                    Type valueType = ReadType(reader);
                    var dictionary = (IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(keyType, valueType));
                    int count = ReadCount(reader);
                    for (int i = 0; i < count; ++i)
                    {
                        object key = ReadValue(reader);
                        dictionary.Add(key, ReadValue(reader));
                    }
                    return dictionary;
                }
                case TagList:
                {
                    Type itemType = ReadType(reader);
                    var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType));
                    int count = ReadCount(reader);
                    for (int i = 0; i < count; ++i)
                        list.Add(ReadValue(reader));
                    return list;
                }
                default:
                    throw new InvalidDataException("Unknown value tag " + tag);
            }
        }

        private static void WriteType(BinaryWriter writer, Type type)
        {
            if (type.IsEnum)
                type = Enum.GetUnderlyingType(type);

            byte tag = SimpleTag(type);
            if (tag != TagNull)
            {
                writer.Write(tag);
            }
            else if (type == typeof(Hashtable))
            {
                writer.Write(TagHashtable);
            }
            else if (IsVector(type))
            {
                writer.Write(TagArray);
                WriteType(writer, type.GetElementType());
            }
            else if (IsGeneric(type, typeof(Dictionary<,>)))
            {
                writer.Write(TagDictionary);
                WriteType(writer, type.GetGenericArguments()[0]);
                WriteType(writer, type.GetGenericArguments()[1]);
            }
            else if (IsGeneric(type, typeof(List<>)))
            {
                writer.Write(TagList);
                WriteType(writer, type.GetGenericArguments()[0]);
            }
            else
            {
                throw new NotSupportedException("WireFormat cannot write the type " + type.FullName);
            }
        }

        private static Type ReadType(BinaryReader reader)
        {
            byte tag = reader.ReadByte();
            if (tag > TagNull && tag < s_simpleTypes.Length)
                return s_simpleTypes[tag];
            switch (tag)
            {
                case TagHashtable:
                    return typeof(Hashtable);
                case TagArray:
                    return ReadType(reader).MakeArrayType();
                case TagDictionary:
                {
                    Type keyType = ReadType(reader);
                    return typeof(Dictionary<,>).MakeGenericType(keyType, ReadType(reader));
                }
                case TagList:
                    return typeof(List<>).MakeGenericType(ReadType(reader));
                default:
                    throw new InvalidDataException("Unknown type tag " + tag);
            }
        }

        /// <summary>
        /// The tag of object, a primitive or string; TagNull for any other type.
        /// </summary>
        private static byte SimpleTag(Type type)
        {
            for (byte tag = TagObject; tag < s_simpleTypes.Length; ++tag)
            {
                if (s_simpleTypes[tag] == type)
                    return tag;
            }
            return TagNull;
        }

        private static bool IsVector(Type type)
        {
            return type.IsArray && type == type.GetElementType().MakeArrayType();
        }

        private static bool IsGeneric(Type type, Type definition)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == definition;
        }

        private static int ReadCount(BinaryReader reader)
        {
            int count = reader.ReadInt32();
            if (count < 0)
                throw new InvalidDataException("Bad element count " + count);
            return count;
        }

        private static int ReadFully(Stream stream, byte[] buffer)
        {
            int total = 0;
            while (total < buffer.Length)
            {
                int got = stream.Read(buffer, total, buffer.Length - total);
                if (got == 0)
                    break;
                total += got;
            }
            return total;
        }
    }
}
