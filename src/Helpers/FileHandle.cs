using System.IO;
using System.Xml.Serialization;

namespace PlcConfigurationTool.Helpers
{
    /// <summary>
    /// 配置文件读写（XML序列化）
    /// </summary>
    public static class FileHandle
    {
        public static void SaveToXml<T>(string path, T obj, string rootName)
        {
            var serializer = new XmlSerializer(typeof(T), new XmlRootAttribute(rootName));
            using (var stream = File.Create(path))
            {
                serializer.Serialize(stream, obj);
            }
        }

        /// <summary>
        /// 根元素不是rootName或内容不合法时抛出异常
        /// </summary>
        public static T LoadFromXml<T>(string path, string rootName)
        {
            var serializer = new XmlSerializer(typeof(T), new XmlRootAttribute(rootName));
            using (var stream = File.OpenRead(path))
            {
                return (T)serializer.Deserialize(stream);
            }
        }
    }
}
