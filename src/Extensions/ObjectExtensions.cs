using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;

namespace Samurai.Wakizashi.Extensions
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Convert the specified object to its XML representation and, optionally, using the given default XML namespace.
        /// </summary>
        public static string ToXml(this object o)
        {
            // An empty namespace gives the same result as having no default namespace.
            return o.ToXml(String.Empty);
        }

        /// <summary>
        /// Convert the specified object to its XML representation and, optionally, using the given default XML namespace.
        /// </summary>
        public static string ToXml(this object o, string defaultNamespace)
        {
            // Uses the runtime type of the object, so a derived type is written with its own
            // members; a null object throws here.
            var xs = new XmlSerializer(o.GetType(), defaultNamespace);

            // A StringWriter reports UTF-16 as its encoding, so the XML declaration reads utf-16.
            var writer = new System.IO.StringWriter();
            xs.Serialize(writer, o, null);
            return writer.ToString();

        }

        /// <summary>
        /// Covert the specified object to its serialized byte representation.
        /// </summary>
        public static byte[] ToBytes(this object o)
        {
            // Writes the DataContract XML form, not a binary format; FromBytes must be given the
            // same type to read it back.
            var ms = new MemoryStream();
            var serializer = new DataContractSerializer(o.GetType());
            serializer.WriteObject(ms, o);
            var bytes = ms.ToArray();
            ms.Close();
            return bytes;
        }

        /// <summary>
        /// Deserialize the specified XML string into an object of the specified type.
        /// </summary>
        public static Object FromXml(Type type, string xml)
        {
            // Passing null means no default namespace is used.
            return FromXml(type, xml, null);
        }

        /// <summary>
        /// Deserialize the specified XML string into an object of the specified type and using the specified default XML namespace 
        /// (ignored if it's <see langword="null"/> or empty).
        /// </summary>
        public static Object FromXml(Type type, string xml, string defaultNamespace)
        {
            var xs = new XmlSerializer(type, defaultNamespace);
            var sr = new StringReader(xml);
            // Ignoring DTDs and clearing the resolver stops the reader from expanding entities or
            // fetching external resources.
            using (var reader = XmlReader.Create(sr, CreateSafeReaderSettings()))
            {
                return xs.Deserialize(reader);
            }
        }

        /// <summary>
        /// Deserialize the specified XML string into an object of the specified generic type <typeparamref name="T"/>.
        /// </summary>
        public static T FromXml<T>(string xml) where T : class
        {
            return FromXml<T>(xml, null);
        }

        /// <summary>
        /// Deserialize the specified XML string into an object of the 
        /// specified generic type <typeparamref name="T"/> and using the specified default XML namespace 
        /// (ignored if it's <see langword="null"/> or empty).
        /// </summary>
        public static T FromXml<T>(string xml, string defaultNamespace) where T : class
        {
            var xs = new XmlSerializer(typeof(T), defaultNamespace);
            var sr = new StringReader(xml);
            using (var reader = XmlReader.Create(sr, CreateSafeReaderSettings()))
            {
                return (T)xs.Deserialize(reader);
            }
        }

        /// <summary>
        /// Deserialize the specified array of bytes into an object of the specified type.
        /// </summary>
        public static Object FromBytes(Type type, byte[] bytes)
        {
            // The stream position must be reset to zero after writing, or ReadObject would start
            // at the end and find nothing.
            var ms = new System.IO.MemoryStream();
            ms.Write(bytes, 0, bytes.Length);
            ms.Position = 0;
            var serializer = new DataContractSerializer(type);
            return serializer.ReadObject(ms);
        }

        /// <summary>
        /// Deserialize the specified array of bytes into an object of the specified generic type <typeparamref name="T"/>.
        /// </summary>
        public static T FromBytes<T>(byte[] bytes) where T : class
        {
            var ms = new System.IO.MemoryStream();
            ms.Write(bytes, 0, bytes.Length);
            ms.Position = 0;
            var serializer = new DataContractSerializer(typeof(T));
            return (T)serializer.ReadObject(ms);
        }

        /// <summary>
        /// Both FromXml overloads share these settings, so a change here affects every XML read.
        /// </summary>
        private static XmlReaderSettings CreateSafeReaderSettings()
        {
            return new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
        }
    }
}
