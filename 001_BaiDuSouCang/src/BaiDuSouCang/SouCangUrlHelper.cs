/*
 * Keeps one shared list of CangUrlInfo entries and a selection mode, loads them from an XML file
 * when the type is first used, and saves them back on request. All state is static. The instance
 * properties listUrl and getUrlMode only forward to the static ones, so when XmlSerializer reads
 * or writes any instance it is really reading or writing the static list and mode. GetUrl then
 * hands out entries by mode, and a static counter keeps the rotation position between calls.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Security;
using Serialization;
namespace BaiDuSouCang
{
    /// <summary>
    /// URL列表操作
    /// </summary>
    [XmlRoot("UrlInfoManager")]
    public class SouCangUrlHelper
    {
        public static String soucangFile = StringDecoder.Decode("vtHwQLpqXAhFvRy12B4xYA=="); //收藏URL文件
        /// <summary>
        /// Next index for Rotation mode; GetUrl sets it back to zero once it reaches the list
        /// count.
        /// </summary>
        public static int GetUrlCurrentCount { get; set; } = 0;

        [XmlElement("UrlInfo")]//URLInfo列表
        public List<CangUrlInfo> listUrl { get => ListUrl; set => ListUrl = value; }
        public static List<CangUrlInfo> ListUrl { get; set; }
        [XmlElement("GetUrlMode")]//获取SouCangURL的方式
        public GetUrlMode getUrlMode { get => GetUrlMode; set => GetUrlMode = value; }
        public static GetUrlMode GetUrlMode { get; set; } = GetUrlMode.Rotation;
        /// <summary>
        /// Runs Load before the first use of any static member, so the list is filled without an
        /// explicit call.
        /// </summary>
        static SouCangUrlHelper()
        {
            Load();
        }
        /// <summary>
        /// 加载SouCangUrl
        /// </summary>
        public static void Load()
        {
            try
            {
                ListUrl = new List<CangUrlInfo> { };
                // The returned object is thrown away: the loaded values reach the static
                // properties through the forwarding setters. A missing local file returns default
                // and leaves the empty list in place.
                Serializer.DeSerializeXML<SouCangUrlHelper>(soucangFile);
            }
            catch
            {
                ListUrl = new List<CangUrlInfo> { };
            }
            finally
            {
                if (ListUrl == null) ListUrl = new List<CangUrlInfo> { };
            }
        }
        /// <summary>
        /// 保存SouCangUrl到XML
        /// </summary>
        public static void Save()
        {
            try
            {
                // A new instance holds no data of its own; the serializer reads the static list
                // and mode through its properties. Any write error is swallowed.
                Serializer.SerializeXML<SouCangUrlHelper>(new SouCangUrlHelper(), soucangFile);
            }
            catch
            { }
        }
        /// <summary>
        /// 添加URL
        /// </summary>
        /// <param name="c">URL</param>
        public static bool Add(CangUrlInfo c)
        {
            var _isAdd = false;
            if (ListUrl == null) ListUrl = new List<CangUrlInfo>();
            if (!ListUrl.Contains(c))
            {
                ListUrl.Add(c);
                _isAdd = true;
            }
            return _isAdd;
        }
        /// <summary>
        /// 删除URL
        /// </summary>
        /// <param name="c">URL</param>
        public static bool Del(CangUrlInfo c)
        {
            var _isDel = false;
            if (ListUrl == null) ListUrl = new List<CangUrlInfo>();
            if (ListUrl.Contains(c))
            {
                ListUrl.Remove(c);
                _isDel = true;
            }
            return _isDel;
        }
        /// <summary>
        /// 根据GetUrlMode获取SouCang
        /// </summary>
        public static List<CangUrlInfo> GetUrl()
        {
            List<CangUrlInfo> listurlinfo = new List<CangUrlInfo>();
            if (ListUrl == null) return listurlinfo;
            if (ListUrl.Count == 0) return listurlinfo;
            switch (GetUrlMode)
            {
                case GetUrlMode.Random:
                    {
                        Random r = new Random((int)DateTime.Now.Ticks);
                        int i = r.Next(0, ListUrl.Count);
                        listurlinfo.Add(ListUrl[i]);
                    }
                    break;
                case GetUrlMode.Rotation:
                    {
                        // Checked again before reading because Del may have shrunk the list since
                        // the last call. For example, with three items the calls return items 0, 1
                        // and 2, then 0 again.
                        if (GetUrlCurrentCount >= ListUrl.Count)
                            GetUrlCurrentCount = 0;
                        listurlinfo.Add(ListUrl[GetUrlCurrentCount]);
                        GetUrlCurrentCount++;
                        if (GetUrlCurrentCount >= ListUrl.Count)
                            GetUrlCurrentCount = 0;
                    }
                    break;
                case GetUrlMode.All:
                    // Returns the stored list itself, so any change the caller makes alters
                    // ListUrl.
                    listurlinfo = ListUrl;
                    break;
            }
            return listurlinfo;
        }
    }
}
