/*
 * Static helpers that turn objects into XML files, XML strings or binary files and back, using
 * XmlSerializer or BinaryFormatter. The methods share no state, and the private constructor stops
 * the class from being instantiated. Each method catches any exception and throws it again, so
 * failures reach the caller. The success flags are set only after a write finishes. The XML
 * readers prohibit DTDs. The file readers return the type's default when the file is absent,
 * though the XML reader still tries paths with certain prefixes.
 */
using System;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using System.Security;
namespace Serialization
{
    internal class Serializer
    {
        private Serializer()
        {
        }
        /// <summary>
        ///  序列化对象到指定的文件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj">Object to be serialized</param>
        /// <param name="strXMLFileName">To be serialized to the physical file full path, a return</param>
        public static bool SerializeXML<T>(T obj, string strXMLFileName)
        {
            bool _issuccess = false;
            try
            {
                // A null object writes nothing and returns false.
                if (obj == null) return false;
                // Creates or overwrites the file and writes the text as UTF-8.
                XmlTextWriter xmlwt = new XmlTextWriter(strXMLFileName, Encoding.UTF8);
                using (xmlwt)
                {
                    xmlwt.Formatting = Formatting.Indented;
                    XmlSerializer xz = new XmlSerializer(typeof(T));
                    xz.Serialize(xmlwt, obj);
                    _issuccess = true;
                }
            }
            catch (Exception ee)
            {
                // Every failure is rethrown, so false comes back only for a null object, never for
                // an I/O or serialization error.
                throw ee;
            }
            return _issuccess;
        }
        /// <summary>
        /// 将文件反序列化为对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="strXMLFileName">要反序列化的文件名</param>
        public static T DeSerializeXML<T>(string strXMLFileName)
        {
            T result = default(T);
            try
            {
                // The single & evaluates all three tests. Default is returned only when the path
                // is not an existing file and starts with neither prefix, so a path starting with
                // http goes on to XmlTextReader as a URL.
                if (!System.IO.File.Exists(strXMLFileName) & !strXMLFileName.StartsWith("http") & !strXMLFileName.StartsWith(StringDecoder.Decode("nhmQhCuX5wxWJqGSkGTnpA==")))
                    return result;
                XmlTextReader xmlrd = new XmlTextReader(strXMLFileName);
                using (xmlrd)
                {
                    // Any DTD in the input makes reading throw instead of being processed.
                    xmlrd.DtdProcessing = DtdProcessing.Prohibit;
                    XmlSerializer xz = new XmlSerializer(typeof(T));
                    result = (T)xz.Deserialize(xmlrd);
                }
            }
            catch (Exception ee)
            {
                throw ee;
            }
            return result;
        }
        /// <summary>
        /// 序列化为字符串
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj">Object to be serialized</param>
        public static string SerializeStr<T>(T obj)
        {
            // This value is what a null object returns.
            string result = StringDecoder.Decode("I1hzFaC4zB2evmwibFUqaA==");
            try
            {
                if (obj == null) return result;
                MemoryStream stm = new MemoryStream();
                using (stm)
                {
                    XmlTextWriter xmlwt = new XmlTextWriter(stm, Encoding.UTF8);
                    xmlwt.Formatting = Formatting.None;
                    XmlSerializer xz = new XmlSerializer(typeof(T));
                    xz.Serialize(xmlwt, obj);
                    // The writer leaves the stream at its end, so the stream is rewound before the
                    // XML text is read back.
                    stm.Seek(0, SeekOrigin.Begin);
                    StreamReader strd = new StreamReader(stm);
                    result = strd.ReadToEnd();
                    strd.Close();
                    xmlwt.Close();
                }
            }
            catch (Exception ee)
            {
                throw ee;
            }
            return result;
        }
        /// <summary>
        /// 将字符串进行反序列化
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="strSerialized">Serialized string</param>
        public static T DeSerializeStr<T>(string strSerialized)
        {
            T result = default(T);
            try
            {
                XmlSerializer xz = new XmlSerializer(typeof(T));
                // The string is converted to UTF-8 bytes so the reader can parse it from a stream.
                MemoryStream stm = new MemoryStream(Encoding.UTF8.GetBytes(strSerialized));
                using (stm)
                {
                    XmlTextReader xmlrd = new XmlTextReader(stm);
                    xmlrd.DtdProcessing = DtdProcessing.Prohibit;
                    result = (T)xz.Deserialize(xmlrd);
                    xmlrd.Close();
                }
            }
            catch (Exception ee)
            {
                throw ee;
            }
            return result;
        }
        /// <summary>
        /// 将一个对象二进制序列化到指定的文件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj">要序列化的对象</param>
        /// <param name="strBasicFileName">要序列化到文件路径，一般用二进制扩展名</param>        
        public static bool SerializeBinary<T>(T obj, string strBasicFileName)
        {
            bool _issuccess = false;
            try
            {
                if (obj == null)
                    return false;
                // FileMode.Create overwrites any existing file.
                FileStream stm = new FileStream(strBasicFileName, FileMode.Create);
                using (stm)
                {
                    IFormatter formatter = new BinaryFormatter();
                    formatter.Serialize(stm, obj);
                    // Set only after the whole object graph is written; an exception skips it and
                    // is rethrown.
                    _issuccess = true;
                }
            }
            catch (Exception ee)
            {
                throw ee;
            }
            return _issuccess;
        }
        /// <summary>
        /// 将一个文件进行二进制反序列化为一个对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="strBasicFileName">要反序列化的文件名</param>
        public static T DeserializeBinary<T>(string strBasicFileName)
        {
            T result = default(T);
            try
            {
                // A missing file returns the type's default instead of throwing.
                if (!System.IO.File.Exists(strBasicFileName))
                    return result;
                FileStream stm = new FileStream(strBasicFileName, FileMode.Open);
                using (stm)
                {
                    IFormatter formatter = new BinaryFormatter();
                    // The cast throws if the file holds an object of another type.
                    result = (T)formatter.Deserialize(stm);
                }
            }
            catch (Exception ee)
            {
                throw ee;
            }
            return result;
        }
    }
}
