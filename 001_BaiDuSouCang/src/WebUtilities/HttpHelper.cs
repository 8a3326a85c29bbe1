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
        [NonSerialized]
        private bool useProxy;
        [NonSerialized]
        private HttpStatusCode statusCode;

        public CookieContainer CookieC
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
        private int timeOut = 0x2710;
        [NonSerialized]
        private string method = "";

        public HttpHelper()
        {
            this.accept = "";
            this.userAgent = "";
            this.characterSet = "";
            this.cookies = "";
            this.proxyIP = "";
            this.timeOut = 0x2710;
        }

        public bool OpenRequest(string urlm, string Referer)
        {
            this.url = urlm;
            this.referer = Referer;
            this.method = "GET";
            return this.OpenRequest();
        }

        public bool OpenRequest(string urlm, string Referer, string HttpPostData)
        {
            this.url = urlm;
            this.referer = Referer;
            this.postData = HttpPostData;
            this.method = "POST";
            return this.OpenRequest();
        }

        public bool OpenRequest(string urlm, string Referer, out System.Drawing.Image image)
        {
            this.url = urlm;
            this.referer = Referer;
            this.method = "GET";
            return this.OpenRequest(out image);
        }

        private bool OpenRequest()
        {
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
            HttpWebRequest request2 = (HttpWebRequest)request;
            request2.ServicePoint.Expect100Continue = false;
            request2.AllowAutoRedirect = true;
            Regex regex = new Regex("^(https){1}://", RegexOptions.IgnoreCase);
            if (regex.IsMatch(this.url))
            {
                ServicePointManager.CertificatePolicy = new AcceptAllCertificatePolicy();
            }
            request2.Timeout = this.timeOut;
            request2.Method = this.method;
            request2.Accept = this.accept;
            request2.UserAgent = this.userAgent;
            request2.Referer = this.referer;
            request2.Method = this.method;
            request2.AutomaticDecompression = DecompressionMethods.GZip;
            try
            {
                if (this.cookies.Length != 0)
                {
                    this.cookieContainer.SetCookies(new System.Uri(this.url), this.cookies.Replace(';', ','));
                    request2.CookieContainer = this.cookieContainer;
                }
                else
                {
                    request2.CookieContainer = this.cookieContainer;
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
                    request2.ContentType = "application/x-www-form-urlencoded";
                    byte[] bytes = Encoding.GetEncoding(this.CharacterSet).GetBytes(this.postData);
                    request2.ContentLength = bytes.Length;
                    using (Stream stream = request2.GetRequestStream())
                    {
                        stream.Write(bytes, 0, bytes.Length);
                        stream.Close();
                    }
                }
                catch (Exception exception2)
                {
                    this.responseBuilder.Append(exception2.Message);
                    return false;
                }
            }
            bool flag = true;
            try
            {
                HttpWebResponse response = (HttpWebResponse)request2.GetResponse();
                this.statusCode = response.StatusCode;
                if (this.statusCode == HttpStatusCode.OK)
                {
                    string contentEncoding = response.ContentEncoding;
                    if ((contentEncoding == null) || (contentEncoding.ToLower() != "gzip"))
                    {
                        using (Stream stream2 = response.GetResponseStream())
                        {
                            StreamReader reader = new StreamReader(stream2, Encoding.GetEncoding(this.CharacterSet));
                            this.responseBuilder.Append(reader.ReadToEnd());
                            reader.Close();
                            stream2.Close();
                        }
                    }
                }
                else
                {
                    flag = false;
                }
                response.Close();
            }
            catch (Exception exception3)
            {
                this.responseBuilder.Append(exception3.Message);
                return false;
            }
            return flag;
        }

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
            HttpWebRequest request2 = (HttpWebRequest)request;
            request2.AllowAutoRedirect = true;
            Regex regex = new Regex("^(https){1}://", RegexOptions.IgnoreCase);
            if (regex.IsMatch(this.url))
            {
                ServicePointManager.CertificatePolicy = new AcceptAllCertificatePolicy();
            }
            request2.Timeout = this.timeOut;
            request2.Method = this.method;
            request2.Accept = this.accept;
            request2.UserAgent = this.userAgent;
            request2.Referer = this.referer;
            request2.Method = this.method;
            try
            {
                if (this.cookies.Length != 0)
                {
                    this.cookieContainer.SetCookies(new System.Uri(this.url), this.cookies.Replace(';', ','));
                    request2.CookieContainer = this.cookieContainer;
                }
                else
                {
                    request2.CookieContainer = this.cookieContainer;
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
                    request2.ContentType = "application/x-www-form-urlencoded";
                    byte[] bytes = Encoding.GetEncoding(this.CharacterSet).GetBytes(this.postData);
                    request2.ContentLength = bytes.Length;
                    using (Stream stream = request2.GetRequestStream())
                    {
                        stream.Write(bytes, 0, bytes.Length);
                        stream.Close();
                    }
                }
                catch (Exception exception2)
                {
                    this.responseBuilder.Append(exception2.Message);
                    return false;
                }
            }
            bool flag = true;
            try
            {
                HttpWebResponse response = (HttpWebResponse)request2.GetResponse();
                this.statusCode = response.StatusCode;
                if (this.statusCode == HttpStatusCode.OK)
                {
                    using (Stream stream2 = response.GetResponseStream())
                    {
                        MemoryStream memory = new MemoryStream();
                        stream2.CopyTo(memory);
                        image = new Bitmap(memory);
                        stream2.Close();
                    }
                }
                else
                {
                    flag = false;
                }
                response.Close();
            }
            catch (Exception exception3)
            {
                this.responseBuilder.Append(exception3.Message);
                image = null;
                return false;
            }
            if (image == null)
            {
                flag = false;
            }
            return flag;
        }

        public List<Cookie> GetAllCookiesList(CookieContainer cookieJar = null)
        {
            if (cookieJar == null)
            {
                cookieJar = this.CookieC;
            }
            List<Cookie> list = new List<Cookie>();
            Hashtable hashtable = (Hashtable)cookieJar.GetType().InvokeMember("m_domainTable", BindingFlags.NonPublic | BindingFlags.GetField | BindingFlags.Instance, null, cookieJar, new object[0]);
            foreach (object obj2 in hashtable.Values)
            {
                foreach (CookieCollection obj3 in ((SortedList)obj2.GetType().InvokeMember("m_list", BindingFlags.NonPublic | BindingFlags.GetField | BindingFlags.Instance, null, obj2, new object[0])).Values)
                {
                    foreach (Cookie cookie in obj3)
                    {
                        list.Add(cookie);
                    }
                }
            }
            return list;
        }

        public string GetAllCookiesString(CookieContainer cookieJar = null)
        {
            if (cookieJar == null)
            {
                cookieJar = this.CookieC;
            }
            string str = "";
            Hashtable hashtable = (Hashtable)cookieJar.GetType().InvokeMember("m_domainTable", BindingFlags.NonPublic | BindingFlags.GetField | BindingFlags.Instance, null, cookieJar, new object[0]);
            foreach (object obj2 in hashtable.Values)
            {
                foreach (CookieCollection obj3 in ((SortedList)obj2.GetType().InvokeMember("m_list", BindingFlags.NonPublic | BindingFlags.GetField | BindingFlags.Instance, null, obj2, new object[0])).Values)
                {
                    foreach (Cookie cookie in obj3)
                    {
                        str = str + cookie.Name + "<" + cookie.Value + ":";
                    }
                }
            }
            return str;
        }
    }
}
