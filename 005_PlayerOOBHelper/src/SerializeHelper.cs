/*
 * Extension methods that turn an object into an XML string with XmlSerializer and back again,
 * given the target type or a type parameter.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace PlayerOOB.Helper
{
    public static class SerializeHelper
    {
        public static string XmlSerializeToString(this object objectInstance)
        {
            // Uses the runtime type, so a Message subclass serializes under its own class name. A
            // null instance throws.
            var serializer = new XmlSerializer(objectInstance.GetType());
            var sb = new StringBuilder();

            using (TextWriter writer = new StringWriter(sb))
            {
                serializer.Serialize(writer, objectInstance);
            }

            // StringWriter reports UTF-16, so the XML declaration says utf-16.
            return sb.ToString();
        }
        
        public static T XmlDeserializeFromString<T>(this string objectData)
        {
            return (T)XmlDeserializeFromString(objectData, typeof(T));
        }

        public static object XmlDeserializeFromString(this string objectData, Type type)
        {
            var serializer = new XmlSerializer(type);
            object result;

            using (TextReader reader = new StringReader(objectData))
            {
                result = serializer.Deserialize(reader);
            }

            return result;
        }
        
    }
}
