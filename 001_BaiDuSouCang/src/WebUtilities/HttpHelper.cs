/*
 * Wraps HttpWebRequest for one request at a time. A public OpenRequest overload stores the URL,
 * referer, method and optional body in fields, and a private worker then builds the request from
 * them plus the configured accept, user agent, character set, timeout, proxy and cookies. Text
 * replies go into responseBuilder, which HtmlDocument exposes. After a failure the same builder
 * holds the exception message instead, so callers must check the bool result before trusting the
 * text. The CookieContainer persists across calls, and the two cookie readers walk it through
 * reflection.
 */
namespace WebUtilities {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Net;
    using System.Reflection;
    using System.Security.Cryptography.X509Certificates;
    using System.Text;
    using System.Text.RegularExpressions;

    [Serializable]
    internal class HttpHelper
    {
        /// <summary>
        /// NonSerialized fields come back as their type defaults after binary deserialization, e.g.
        /// useProxy false and responseBuilder null. Field initializers do not run on that path.
        /// </summary>
        [NonSerialized]
        private bool useProxy;
        [NonSerialized]
        private HttpStatusCode statusCode;

        public CookieContainer CookieContainer
        {
            get
            {
                return this.cookieContainer;
            }
            set
            {
                this.cookieContainer = value;
            }
        }

        public string Cookies
        {
            get
            {
                return this.cookies;
            }
            set
            {
                this.cookies = value;
            }
        }

        public string Url
        {
            get
            {
                return this.url;
            }
            set
            {
                this.url = value;
            }
        }

        public string Accept
        {
            get
            {
                return this.accept;
            }
            set
            {
                this.accept = value;
            }
        }

        public string UserAgent
        {
            get
            {
                return this.userAgent;
            }
            set
            {
                this.userAgent = value;
            }
        }

        public string CharacterSet
        {
            get
            {
                return this.characterSet;
            }
            set
            {
                this.characterSet = value;
            }
        }

        /// <summary>
        /// Reading never throws. It returns an empty string if the builder cannot be read, for
        /// example when it is null after deserialization.
        /// </summary>
        public string HtmlDocument
        {
            get
            {
                try
                {
                    return this.responseBuilder.ToString();
                }
                catch
                {
                    return "";
                }
            }
        }

        public bool UseProxy
        {
            get
            {
                return this.useProxy;
            }
            set
            {
                this.useProxy = value;
            }
        }

        public string ProxyIP
        {
            get
            {
                return this.proxyIP;
            }
            set
            {
                this.proxyIP = value;
            }
        }

        public int TimeOut
        {
            get
            {
                return this.timeOut;
            }
            set
            {
                this.timeOut = value;
            }
        }

        /// <summary>
        /// One container is shared by every request of this instance, so cookies set by earlier
        /// replies are sent again on later ones.
        /// </summary>
        private CookieContainer cookieContainer = new CookieContainer();
        private string cookies = "";
        [NonSerialized]
        private string url = "";
        [NonSerialized]
        protected string referer = "";
        [NonSerialized]
        private string postData = "";
        private string accept = "";
        private string userAgent = "";
        private string characterSet = "";
        [NonSerialized]
        protected StringBuilder responseBuilder = new StringBuilder();
        [NonSerialized]
        private string proxyIP = "";
        /// <summary>
        /// Milliseconds, applied to HttpWebRequest.Timeout.
        /// </summary>
        private int timeOut = 10000;
        [NonSerialized]
        private string method = "";

        /// <summary>
        /// CharacterSet starts empty. A caller must set it to a valid encoding name before any text
        /// or POST request, because Encoding.GetEncoding("") throws inside the worker and the call
        /// then returns false.
        /// </summary>
        public HttpHelper()
        {
            this.accept = "";
            this.userAgent = "";
            this.characterSet = "";
            this.cookies = "";
            this.proxyIP = "";
            this.timeOut = 10000;
        }

        /// <summary>
        /// The method becomes GET. A postData value left from an earlier POST stays in the field
        /// but is not sent, because only POST writes a body.
        /// </summary>
        public bool OpenRequest(string url, string referer)
        {
            this.url = url;
            this.referer = referer;
            this.method = "GET";
            return this.OpenRequest();
        }

        /// <summary>
        /// The method becomes POST, and postData must already be form-encoded, as SouCangHelper
        /// does.
        /// </summary>
        public bool OpenRequest(string url, string referer, string postData)
        {
            this.url = url;
            this.referer = referer;
            this.postData = postData;
            this.method = "POST";
            return this.OpenRequest();
        }

        /// <summary>
        /// This overload uses GET and decodes the reply as an image instead of text.
        /// </summary>
        public bool OpenRequest(string url, string referer, out System.Drawing.Image image)
        {
            this.url = url;
            this.referer = referer;
            this.method = "GET";
            return this.OpenRequest(out image);
        }

        /// <summary>
        /// All settings come from fields that the public overloads set just before the call, so
        /// calling it twice repeats the last request.
        /// </summary>
        private bool OpenRequest()
        {
            try
            {
                // Remove throws on a null builder, e.g. after deserialization. The catch replaces
                // it with a new one.
                this.responseBuilder.Remove(0, this.responseBuilder.Length);
            }
            catch
            {
                this.responseBuilder = new StringBuilder();
            }
            WebRequest request = WebRequest.Create(this.url);
            // A proxy is used only when UseProxy is true and ProxyIP is non-empty.
            // WebProxy(address, true) bypasses the proxy for local addresses. An invalid address
            // returns false without storing a message.
            if (this.useProxy && (this.ProxyIP.Length != 0))
            {
                try
                {
                    WebProxy proxy = new WebProxy(this.proxyIP, true);
                    request.Proxy = proxy;
                }
                catch
                {
                    return false;
                }
            }
            // The cast throws for a URL whose scheme does not create an HttpWebRequest, and that
            // exception is not caught in this method.
            HttpWebRequest httpRequest = (HttpWebRequest)request;
            // With Expect100Continue off, the POST body goes out at once instead of waiting for a
            // 100 Continue reply.
            httpRequest.ServicePoint.Expect100Continue = false;
            httpRequest.AllowAutoRedirect = true;
            Regex regex = new Regex("^(https){1}://", RegexOptions.IgnoreCase);
            if (regex.IsMatch(this.url))
            {
                ServicePointManager.CertificatePolicy = new AcceptAllCertificatePolicy();
            }
            httpRequest.Timeout = this.timeOut;
            httpRequest.Method = this.method;
            httpRequest.Accept = this.accept;
            httpRequest.UserAgent = this.userAgent;
            httpRequest.Referer = this.referer;
            httpRequest.Method = this.method;
            // GZip bodies are decompressed by the framework. Deflate is not enabled here.
            httpRequest.AutomaticDecompression = DecompressionMethods.GZip;
            try
            {
                // SetCookies expects comma-separated cookies, so "a=1; b=2" becomes "a=1, b=2" and
                // is stored under the request URL's host. Malformed text throws, and the catch
                // records the message and returns false.
                if (this.cookies.Length != 0)
                {
                    this.cookieContainer.SetCookies(new System.Uri(this.url), this.cookies.Replace(';', ','));
                    httpRequest.CookieContainer = this.cookieContainer;
                }
                else
                {
                    httpRequest.CookieContainer = this.cookieContainer;
                }
            }
            catch (Exception exception)
            {
                this.responseBuilder.Append(exception.Message);
                return false;
            }
            if (this.method == "POST")
            {
                try
                {
                    httpRequest.ContentType = "application/x-www-form-urlencoded";
                    // The body is encoded with CharacterSet, and ContentLength is the byte count,
                    // not the character count. For example, "title=a" is 7 bytes.
                    byte[] bytes = Encoding.GetEncoding(this.CharacterSet).GetBytes(this.postData);
                    httpRequest.ContentLength = bytes.Length;
                    using (Stream stream = httpRequest.GetRequestStream())
                    {
                        stream.Write(bytes, 0, bytes.Length);
                        stream.Close();
                    }
                }
                catch (Exception exception)
                {
                    this.responseBuilder.Append(exception.Message);
                    return false;
                }
            }
            bool success = true;
            try
            {
                // GetResponse throws for error statuses such as 404 or 500; those are caught below
                // and return false. A status that does not throw but is not 200, such as 204, only
                // sets success to false.
                HttpWebResponse response = (HttpWebResponse)httpRequest.GetResponse();
                this.statusCode = response.StatusCode;
                if (this.statusCode == HttpStatusCode.OK)
                {
                    string contentEncoding = response.ContentEncoding;
                    // When the reply still reports gzip encoding, the body is not read, so the
                    // call returns true with empty text.
                    if ((contentEncoding == null) || (contentEncoding.ToLower() != "gzip"))
                    {
                        using (Stream responseStream = response.GetResponseStream())
                        {
                            // The reply is decoded with CharacterSet, the same encoding used for
                            // the request body.
                            StreamReader reader = new StreamReader(responseStream, Encoding.GetEncoding(this.CharacterSet));
                            this.responseBuilder.Append(reader.ReadToEnd());
                            reader.Close();
                            responseStream.Close();
                        }
                    }
                }
                else
                {
                    success = false;
                }
                response.Close();
            }
            catch (Exception exception)
            {
                this.responseBuilder.Append(exception.Message);
                return false;
            }
            return success;
        }

        /// <summary>
        /// Same setup as the text worker, except it leaves Expect100Continue and automatic
        /// decompression unchanged. The body is buffered into a MemoryStream and handed to Bitmap.
        /// Data that is not a valid image throws, and the catch records the message and returns
        /// false with image null.
        /// </summary>
        private bool OpenRequest(out System.Drawing.Image image)
        {
            image = null;
            try
            {
                this.responseBuilder.Remove(0, this.responseBuilder.Length);
            }
            catch
            {
                this.responseBuilder = new StringBuilder();
            }
            WebRequest request = WebRequest.Create(this.url);
            if (this.useProxy && (this.ProxyIP.Length != 0))
            {
                try
                {
                    WebProxy proxy = new WebProxy(this.proxyIP, true);
                    request.Proxy = proxy;
                }
                catch
                {
                    return false;
                }
            }
            HttpWebRequest httpRequest = (HttpWebRequest)request;
            httpRequest.AllowAutoRedirect = true;
            Regex regex = new Regex("^(https){1}://", RegexOptions.IgnoreCase);
            if (regex.IsMatch(this.url))
            {
                ServicePointManager.CertificatePolicy = new AcceptAllCertificatePolicy();
            }
            httpRequest.Timeout = this.timeOut;
            httpRequest.Method = this.method;
            httpRequest.Accept = this.accept;
            httpRequest.UserAgent = this.userAgent;
            httpRequest.Referer = this.referer;
            httpRequest.Method = this.method;
            try
            {
                if (this.cookies.Length != 0)
                {
                    this.cookieContainer.SetCookies(new System.Uri(this.url), this.cookies.Replace(';', ','));
                    httpRequest.CookieContainer = this.cookieContainer;
                }
                else
                {
                    httpRequest.CookieContainer = this.cookieContainer;
                }
            }
            catch (Exception exception)
            {
                this.responseBuilder.Append(exception.Message);
                return false;
            }
            if (this.method == "POST")
            {
                try
                {
                    httpRequest.ContentType = "application/x-www-form-urlencoded";
                    byte[] bytes = Encoding.GetEncoding(this.CharacterSet).GetBytes(this.postData);
                    httpRequest.ContentLength = bytes.Length;
                    using (Stream stream = httpRequest.GetRequestStream())
                    {
                        stream.Write(bytes, 0, bytes.Length);
                        stream.Close();
                    }
                }
                catch (Exception exception)
                {
                    this.responseBuilder.Append(exception.Message);
                    return false;
                }
            }
            bool success = true;
            try
            {
                HttpWebResponse response = (HttpWebResponse)httpRequest.GetResponse();
                this.statusCode = response.StatusCode;
                if (this.statusCode == HttpStatusCode.OK)
                {
                    using (Stream responseStream = response.GetResponseStream())
                    {
                        MemoryStream memory = new MemoryStream();
                        responseStream.CopyTo(memory);
                        image = new Bitmap(memory);
                        responseStream.Close();
                    }
                }
                else
                {
                    success = false;
                }
                response.Close();
            }
            catch (Exception exception)
            {
                this.responseBuilder.Append(exception.Message);
                image = null;
                return false;
            }
            // Success needs both status 200 and a decoded image.
            if (image == null)
            {
                success = false;
            }
            return success;
        }

        /// <summary>
        /// With no argument it reads this instance's container. It depends on the container's
        /// private fields m_domainTable and m_list. If they do not exist under those names,
        /// InvokeMember throws.
        /// </summary>
        public List<Cookie> GetAllCookiesList(CookieContainer cookieJar = null)
        {
            if (cookieJar == null)
            {
                cookieJar = this.CookieContainer;
            }
            List<Cookie> list = new List<Cookie>();
            Hashtable hashtable = (Hashtable)cookieJar.GetType().InvokeMember("m_domainTable", BindingFlags.NonPublic | BindingFlags.GetField | BindingFlags.Instance, null, cookieJar, new object[0]);
            foreach (object domain in hashtable.Values)
            {
                foreach (CookieCollection collection in ((SortedList)domain.GetType().InvokeMember("m_list", BindingFlags.NonPublic | BindingFlags.GetField | BindingFlags.Instance, null, domain, new object[0])).Values)
                {
                    foreach (Cookie cookie in collection)
                    {
                        list.Add(cookie);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Walks the container the same way as GetAllCookiesList but joins the cookies into one
        /// string in the form name&lt;value: with a trailing colon. For example, cookies a=1 and
        /// b=2 give "a&lt;1:b&lt;2:", ordered by the hashtable's enumeration.
        /// </summary>
        public string GetAllCookiesString(CookieContainer cookieJar = null)
        {
            if (cookieJar == null)
            {
                cookieJar = this.CookieContainer;
            }
            string str = "";
            Hashtable hashtable = (Hashtable)cookieJar.GetType().InvokeMember("m_domainTable", BindingFlags.NonPublic | BindingFlags.GetField | BindingFlags.Instance, null, cookieJar, new object[0]);
            foreach (object domain in hashtable.Values)
            {
                foreach (CookieCollection collection in ((SortedList)domain.GetType().InvokeMember("m_list", BindingFlags.NonPublic | BindingFlags.GetField | BindingFlags.Instance, null, domain, new object[0])).Values)
                {
                    foreach (Cookie cookie in collection)
                    {
                        str = str + cookie.Name + "<" + cookie.Value + ":";
                    }
                }
            }
            return str;
        }
    }
}
