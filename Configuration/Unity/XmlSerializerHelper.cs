/*
 * Deserializes an XML string into a typed object with XmlSerializer, optionally overriding the
 * expected root element.
 */
using System.IO;
using System.Xml.Serialization;

namespace Beldevo.Year_2019_Rep.Unity
{
    /// <summary>
    /// XML 序列化帮助类
    /// </summary>
    public static class XmlSerializerHelper
    {
        /// <summary>
        /// XML 转对象，root 为 null 时使用类型自身的根元素
        /// </summary>
        public static T XmlToObject<T>(string xml, XmlRootAttribute root)
        {
            // An explicit root lets XML whose top element name differs from the type's mapping be
            // read into it. With null, the type's own mapping applies.
            XmlSerializer serializer = root == null ? new XmlSerializer(typeof(T)) : new XmlSerializer(typeof(T), root);
            using (StringReader reader = new StringReader(xml))
            {
                return (T)serializer.Deserialize(reader);
            }
        }
    }
}
