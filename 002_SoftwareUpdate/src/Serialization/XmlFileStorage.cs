/*
 * Writes an object of any type to an XML file and reads one back, both through an XmlSerializer
 * built for the generic type argument. Writing creates or overwrites the target as indented UTF-8.
 * Reading accepts either a local file path or an http or https address.
 */
using System;
using System.IO;

using System.Xml;
using System.Xml.Serialization;

namespace Serialization
{
    class XmlFileStorage
    {
        /// <summary>
        /// The private constructor means the class is used only through its static methods.
        /// </summary>
        private XmlFileStorage() { }

        public static bool SerializeXML<T>(T t, string xmlPath)
        {
            bool bReturn = false;
            try
            {
                // A null object writes nothing and yields false. Any serializer or I/O error is
                // rethrown rather than turned into false.
                if (t == null)
                {
                    return bReturn;
                }
                XmlTextWriter write = new XmlTextWriter(xmlPath, System.Text.Encoding.UTF8);
                using (write)
                {
                    write.Formatting = Formatting.Indented;
                    XmlSerializer serializer = new XmlSerializer(typeof(T));
                    serializer.Serialize(write, t);
                    bReturn = true;
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return bReturn;
        }

        public static T DeSerializeXML<T>(string xmlPath)
        {
            T t = default(T);
            try
            {
                // A path that is neither an existing file nor an http or https address yields
                // default(T) without opening anything.
                if (!File.Exists(xmlPath) && !xmlPath.StartsWith("http://") && !xmlPath.StartsWith("https://"))
                {
                    return t;
                }
                XmlTextReader reader = new XmlTextReader(xmlPath);
                using (reader)
                {
                    // DTD declarations are skipped instead of raising an exception.
                    reader.DtdProcessing = DtdProcessing.Ignore;
                    XmlSerializer serializer = new XmlSerializer(typeof(T));
                    t = (T)serializer.Deserialize(reader);
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return t;
        }
    }
}
