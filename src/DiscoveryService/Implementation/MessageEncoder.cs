/*
 * Converts data-contract objects to and from UTF-8 XML bytes with DataContractSerializer, for use
 * in discovery datagrams. The string forms only convert between UTF-8 text and bytes around the
 * buffer methods. Deserialization returns null instead of throwing when the serializer raises a
 * SerializationException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;

namespace BelneVel.DiscoveryService.Implementation
{
    internal static class MessageEncoder
    {
        public static T DeserializeFromBuffer<T>(byte[] buffer)
            where T : class
        {
            // Known types default to T alone, which is enough when the payload holds no derived
            // types.
            return DeserializeFromBuffer<T>(buffer, new Type[] { typeof(T) });
        }

        public static T DeserializeFromBuffer<T>(byte[] buffer, IEnumerable<Type> knownTypes)
            where T : class
        {
            try
            {
                var serializer = new DataContractSerializer(typeof(T), knownTypes);
                // Max quotas lift the reader's default limits on depth, string length and array
                // size for incoming buffers.
                var reader = XmlDictionaryReader.CreateTextReader(buffer, 0, buffer.Length, Encoding.UTF8,
                    XmlDictionaryReaderQuotas.Max, null);
                var result = (T)serializer.ReadObject(reader);
                reader.Close();
                return result;
            }
            catch (SerializationException)
            {
                // T is constrained to class, so this is null; callers have to treat null as
                // unreadable input.
                return default(T);
            }
        }

        public static T DeserializeFromString<T>(string xmlString)
            where T : class
        {
            return DeserializeFromString<T>(xmlString, new Type[] { typeof(T) });
        }

        public static T DeserializeFromString<T>(string xmlString, IEnumerable<Type> knownTypes)
            where T : class
        {
            byte[] bytes = Encoding.UTF8.GetBytes(xmlString);
            return DeserializeFromBuffer<T>(bytes, knownTypes);
        }

        public static byte[] SerializeToBuffer<T>(T instance)
            where T : class
        {
            var dataContractSerializer = new DataContractSerializer(typeof(T));
            var memoryStream = new MemoryStream();
            var writer = XmlDictionaryWriter.CreateTextWriter(memoryStream, Encoding.UTF8);
            dataContractSerializer.WriteObject(writer, instance);
            writer.Flush();
            // Position is read after Flush, so it covers every byte written; GetBuffer can return
            // a larger backing array, so only that many bytes are copied out.
            var length = (int)memoryStream.Position;
            writer.Close();
            var buffer = new byte[length];
            Array.Copy(memoryStream.GetBuffer(), 0, buffer, 0, length);
            return buffer;
        }

        public static string SerializeToString<T>(T instance)
            where T : class
        {
            return Encoding.UTF8.GetString(SerializeToBuffer(instance));
        }
    }
}
