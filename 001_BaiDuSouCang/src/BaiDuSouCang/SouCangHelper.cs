/*
 * Posts a bookmark to the cang.baidu.com add endpoint for a logged-in session that is given as a
 * cookie string. Every AddUrl overload ends in the string-array form, which either stores new
 * cookies first or reuses the ones already held in Cookies. That form URL-encodes the fields in
 * the system default encoding and sends them as a POST through HttpHelper. It reports success only
 * when the returned page contains a fixed confirmation text.
 */
namespace BaiDuSouCang
{
    using WebUtilities;
    using System;
    using System.Text;
    using System.Xml.Serialization;

    public class SouCangHelper
    {
        private string cookies;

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

        public SouCangHelper()
        {
            this.Cookies = "";
        }

        public SouCangHelper(string cookies)
        {
            this.Cookies = cookies;
        }

        /// <summary>
        /// Overwrites the stored cookies, so later overloads called without cookies keep using
        /// these.
        /// </summary>
        public bool AddUrl(string cookies, CangUrlInfo info)
        {
            this.Cookies = cookies;
            // The array order must match the post format in the worker: title, url, desc, class,
            // open.
            return this.AddUrl(new string[] { info.Title, info.Url, info.Description, info.Category, info.Open });
        }

        public bool AddUrl(CangUrlInfo info)
        {
            return this.AddUrl(new string[] { info.Title, info.Url, info.Description, info.Category, info.Open });
        }

        public bool AddUrl(string cookies, string[] Args)
        {
            this.Cookies = cookies;
            return this.AddUrl(Args);
        }

        public bool AddUrl(string[] Args)
        {
            bool added = false;
            // Returns false without sending anything when no cookies are set or the array does not
            // hold exactly five items. The non-short-circuit | evaluates both sides, so a null
            // Args throws here.
            if ((this.Cookies == "") | (Args.Length != 5))
            {
                return added;
            }
            string url = "http://cang.baidu.com/do/Add";
            string referer = @"http://cang.baidu.com/do/Add?rt=iframe&title=%E7%99%BE%E5%BA%A6%E6%90%9C%E7%B4%A2%E8%B5%84%E6%96%99%E6%94%B6%E8%97%8F%E5%A4%B9%20-%20%E7%BB%9F%E4%B8%80%E5%B7%A5%E5%85%B7%E5%B0%86%E6%A1%86%E9%A1%B5%E5%9C%B0%E5%9D%80%E6%94%BE%E5%85%A5%E7%BD%91%E9%A1%B5%E3%80%81%E8%BD%AF%E4%BB%B6%E3%80%81%E5%9B%BE%E7%89%87%E3%80%81%E6%96%B9%E6%B3%95%E3%80%81&desc=%E4%BF%9D%E5%AD%98%E5%90%84%E7%A7%8DPC%E7%AB%AF%E5%92%8C%E6%89%8B%E6%9C%BA%E7%AB%AF%E8%B5%84%E6%96%99%E6%94%B6%E8%97%8F%E5%A4%B9%E9%9D%A2%E7%BD%91%E9%A1%B5%E3%80%81%E8%BD%AF%E4%BB%B6%E3%80%81%E5%9B%BE%E7%89%87%E3%80%81%E6%96%B9%E6%B3%95&input_tag=%B0%D9%B6%C8%CB%D1%CB%F7%D7%CA%C1%CF%CA%D5%B2%D8%BC%D0%20-%20%CD%B3%D2%BB%B9%A4%BE%DF%BD%AB%BF%F2%D2%B3%B5%D8%D6%B7%B7%C5%C8%EB%CD%F8%D2%B3%A1%A2%C8%ED%BC%FE%A1%A2%CD%BC%C6%AC%A1%A2%B7%BD%B7%A8%A1%A2&class=&open=0";
            string postDataFormat = "title={0}&url={1}&desc={2}&class={3}&open={4}";
            // Only the first four values are URL-encoded with Encoding.Default. The open flag at
            // index 4 is inserted as it is, e.g. "0" gives "&open=0".
            string postData = string.Format(postDataFormat, new object[] { WebHelpers.UrlEncode(Args[0], Encoding.Default), WebHelpers.UrlEncode(Args[1], Encoding.Default), WebHelpers.UrlEncode(Args[2], Encoding.Default), WebHelpers.UrlEncode(Args[3], Encoding.Default), Args[4] });
            // CharacterSet takes the WebName of the same default encoding, so the body bytes and
            // the decoded reply match the encoding used by UrlEncode. The timeout is 30000 ms.
            HttpHelper http = new HttpHelper {
                TimeOut = 30000,
                Cookies = this.Cookies,
                CharacterSet = Encoding.Default.WebName
            };
            // A transport error, a thrown exception or a non-OK status all end here as false.
            if (!http.OpenRequest(url, referer, postData))
            {
                return added;
            }
            string html = http.HtmlDocument;
            string successText = "添加书签成功！";
            // The result depends only on this text match, so a reply page with any other wording
            // counts as failure.
            if (html.IndexOf(successText) != -1)
            {
                added = true;
            }
            return added;
        }
    }
}
