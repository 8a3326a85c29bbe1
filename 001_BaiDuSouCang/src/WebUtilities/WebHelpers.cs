/*
 * Collects static helpers for web work that keep no state between calls. SouCangHelper relies on
 * the URL encoder. The time helpers work from the local clock or from daytime servers over TCP,
 * and the Base64 pair converts text through a code page that the caller chooses.
 */
namespace WebUtilities
{
    using System;
    using System.Diagnostics;
    using System.Drawing.Imaging;
    using System.Net.Sockets;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Web;

    internal class WebHelpers
    {
        /// <summary>
        /// Process.Start hands the string to the shell, so a URL opens in whatever program the
        /// system associates with it.
        /// </summary>
        public static void OpenWebUrl(string Url)
        {
            Process.Start(Url);
        }

        public static string UrlEncode(string str, Encoding encode)
        {
            return HttpUtility.UrlEncode(str, encode);
        }

        /// <summary>
        /// Removes everything from each &lt; up to the next &gt;. For example,
        /// "&lt;b&gt;hi&lt;/b&gt;" gives "hi". Entities are left as they are, and a &lt; with no
        /// closing &gt; is kept.
        /// </summary>
        public static string RemoveHTML(string pHtml)
        {
            return Regex.Replace(pHtml, @"<[^>]*>", string.Empty);
        }

        /// <summary>
        /// Subtracts 1970-01-01 08:00 from the local time and floors the seconds. For example, a
        /// local time of 1970-01-01 08:00:30 gives "30".
        /// </summary>
        public static string GetTime()
        {
            TimeSpan span = DateTime.Now - new DateTime(1970, 1, 1, 8, 0, 0);
            return Math.Floor(span.TotalSeconds).ToString();
        }

        /// <summary>
        /// Tries the hosts in the order of the index array on TCP port 13, the daytime protocol. It
        /// returns the first reply it can parse, plus eight hours. If every host fails, it returns
        /// today's date at midnight.
        /// </summary>
        public static DateTime NetworkTime()
        {
            string[,] strArray = new string[14, 2];
            int[] numArray = new int[] { 13, 3, 0, 1, 2, 4, 5, 6, 7, 8, 9, 10, 11, 12 };
            strArray[0, 0] = "美国(Dc)";
            strArray[0, 1] = "dc.nist.gov";
            strArray[1, 0] = "美国(Nist Inc)";
            strArray[1, 1] = "nist1.dc.certifiedtime.com";
            strArray[2, 0] = "美国(Nist Ca)";
            strArray[2, 1] = "nist1.symmetricom.com";
            strArray[3, 0] = "美国(acts)";
            strArray[3, 1] = "acts.inrim.it";
            strArray[4, 0] = "瑞士";
            strArray[4, 1] = "ntp3.fau.de";
            strArray[5, 0] = "德国";
            strArray[5, 1] = "ntp2.fau.de";
            strArray[6, 0] = "欧盟(Cri)";
            strArray[6, 1] = "ntp.cri.dz";
            strArray[7, 0] = "欧盟(Chl)";
            strArray[7, 1] = "ntp2.cs.chalmers.se";
            strArray[8, 0] = "法国(1)";
            strArray[8, 1] = "ntp1.imag.fr";
            strArray[9, 0] = "中国(国家授时中心)";
            strArray[9, 1] = "210.72.145.44";
            strArray[10, 0] = "中国(宁波)";
            strArray[10, 1] = "202.60.253.88";
            strArray[11, 0] = "中国(华中科技大学)";
            strArray[11, 1] = "211.69.128.92";
            strArray[12, 0] = "中国(厦门大学)";
            strArray[12, 1] = "219.159.32.22";
            strArray[13, 0] = "台湾";
            strArray[13, 1] = "ntp1.ncnu.edu.tw";
            for (int i = 0; i < numArray.Length; i++)
            {
                string host = strArray[numArray[i], 1];
                byte[] buffer = new byte[256];
                int count = 0;
                TcpClient client = new TcpClient();
                try
                {
                    // Connect has no explicit timeout, so each unreachable host can block for the
                    // system's connect timeout before the next one is tried.
                    client.Connect(host, 13);
                    NetworkStream stream = client.GetStream();
                    count = stream.Read(buffer, 0, buffer.Length);
                    client.Close();
                    if (count != 0)
                    {
                        string s = Encoding.ASCII.GetString(buffer, 0, count);
                        char[] separator = new char[] { ' ' };
                        // Fields 1 and 2 of the space-split reply are taken as date and time. A
                        // reply with a different layout throws into the catch, and the loop moves
                        // on to the next host.
                        string[] parts = s.Split(separator);
                        DateTime time = DateTime.Parse(parts[1] + " " + parts[2]);
                        time = time.AddHours(8.0);
                        return time;
                    }
                }
                catch
                {
                    client.Close();
                }
            }
            return DateTime.Today;
        }

        /// <summary>
        /// Code page 0 gives the system default encoding. GetBytes runs outside the try, so an
        /// unknown code page throws to the caller, and the catch covers only the Base64 step.
        /// </summary>
        public static string Base64Encode(string str, int CharacterSet = 0)
        {
            string s = "";
            byte[] bytes = Encoding.GetEncoding(CharacterSet).GetBytes(str);
            try
            {
                s = Convert.ToBase64String(bytes);
            }
            catch
            {
                s = str;
            }
            return s;
        }

        public static string Base64Decode(string str, int CharacterSet = 0)
        {
            string s = "";
            // FromBase64String runs outside the try, so invalid Base64 throws to the caller. Only
            // a decoding failure falls back to returning the input unchanged.
            byte[] buffer = Convert.FromBase64String(str);
            try
            {
                s = Encoding.GetEncoding(CharacterSet).GetString(buffer);
            }
            catch
            {
                s = str;
            }
            return s;
        }
    }
}
