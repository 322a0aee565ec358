/*
 * Wraps protobuf-net so callers can turn a contract object into bytes and back. Each direction has
 * its own static lock, so serializations run one at a time and deserializations run one at a time,
 * though one of each may overlap. Any exception is swallowed and returned as null. Callers
 * therefore cannot tell a null input from a failed conversion.
 */
using System.IO;

using ProtoBuf;

namespace BusinessIntelligence.ProtoBuf
{
    class ProtobufSerializer
    {

        static object SerializeLock = new object();
        static object DeserializeLock = new object();

        internal static byte[] PBSerialize<T>(T record) where T : class
        {
            if (null == record)
            {
                return null;
            }

            try
            {
                lock (SerializeLock)
                {
                    using (var stream = new MemoryStream())
                    {
                        Serializer.Serialize(stream, record);
                        // ToArray copies the written bytes out before the using block disposes the
                        // stream.
                        return stream.ToArray();
                    }
                }
            }
            catch
            {
            }

            return null;
        }

        internal static T PBDeserialize<T>(byte[] data) where T : class
        {
            if (null == data)
            {
                // For a class T, default(T) is null, the same result as a failed parse.
                return default(T);
            }

            try
            {
                lock (DeserializeLock)
            {
                T record = null;
                using (var stream = new MemoryStream(data))
                {
                    record = Serializer.Deserialize<T>(stream);
                }
                return record;
            }
            }
            catch
            {
            }

            return default(T);

        }


    }
}
