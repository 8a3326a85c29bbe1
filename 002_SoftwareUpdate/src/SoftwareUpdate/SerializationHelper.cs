/*
 * Writes any object to a file as indented UTF-8 XML and reads one back from a local path or an
 * http/https address, using XmlSerializer both ways. The two static methods share no state, and
 * the private constructor blocks instances.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace SoftwareUpdate
{
	public class SerializationHelper
	{
		private SerializationHelper()
		{
		}

		/// <summary>
		/// Returns false without writing when t is null, and true once serialization completes.
		/// </summary>
		public static bool SerializeXML<T>(T t, string filepath)
		{
			var returnValue = false;

		    try
		    {
		        if (t == null)
		            return returnValue;

		        using (var xmlTextWriter = new XmlTextWriter(filepath, System.Text.Encoding.UTF8))
		        {
		            xmlTextWriter.Formatting = Formatting.Indented;

		            var xmlSerializer = new XmlSerializer(typeof (T));
		            xmlSerializer.Serialize(xmlTextWriter, t);
		            returnValue = true;
		        }
		    }
		    catch (Exception ex)
		    {
		        throw ex;
		    }

		    return returnValue;
		}

        public static T DeSerializeXML<T>(string filepath)
        {
            var returnValue = default(T);

            try
            {
                if (!File.Exists(filepath) && !filepath.StartsWith("http://") && !filepath.StartsWith("https://"))
                    return returnValue;

                using (var xmlTextReader = new XmlTextReader(filepath))
                {
                    // Input containing a DTD throws instead of being processed.
                    xmlTextReader.DtdProcessing = DtdProcessing.Prohibit;

                    var xmlSerializer = new XmlSerializer(typeof(T));
                    returnValue = (T)xmlSerializer.Deserialize(xmlTextReader);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return returnValue;
        }
	}
}
