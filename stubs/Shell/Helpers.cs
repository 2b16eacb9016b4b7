// Stands in for the device shell's library: XML serialization and embedded resources.
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace Shell.Infrastructure
{
    public static class XmlSerializationHelper
    {
        public static string XmlSerialize(object value)
        {
            using (var writer = new Utf8StringWriter())
            {
                new XmlSerializer(value.GetType()).Serialize(writer, value);
                return writer.ToString();
            }
        }

        public static T XmlDeserialize<T>(string content)
        {
            using (var reader = new StringReader(content))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }

        private class Utf8StringWriter : StringWriter
        {
            public override Encoding Encoding => Encoding.UTF8;
        }
    }

    public static class ResourceHelper
    {
        public static string GetResource(Type type, string name)
        {
            using (var stream = type.Assembly.GetManifestResourceStream(type, name))
            {
                if (stream == null)
                    throw new FileNotFoundException($"Ресурс '{type.Namespace}.{name}' не найден");
                using (var reader = new StreamReader(stream, Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
