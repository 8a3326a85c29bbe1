/*
 * Checks a software version against an XML list of released versions and keeps the entries that
 * are newer. UpdateCheck loads the list through XmlFileStorage.DeSerializeXML, but the data lands
 * in a static list on UpdateAllInfo, because its serialized instance property forwards to that
 * static. The returned object is therefore discarded, and the static is read afterwards. Each
 * entry marked ShowThisUpdate whose version is greater than the current one is copied into this
 * Update, and the text and URL properties read from that copy. Because the loaded list is static,
 * all Update objects and all checks share one list.
 */
using System;
using System.Collections.Generic;

using System.Xml;
using System.Xml.Serialization;
using Serialization;

namespace SoftwareUpdate
{
    /// <summary>
    /// 一个软件的更新信息类
    /// 支持多次更新
    /// </summary>
    public class Update
    {
        private string _SoftWareVer;
        private string _UpdateInfoUrl;
        /// <summary>
        /// Holds the entries kept by the last UpdateCheck, in the order they appear in the XML.
        /// </summary>
        private List<SoftwareVerInfo> _UpdateInfoList;

        /// <summary>
        /// 软件的版本
        /// </summary>
        public string SoftWareVer
        {
            get { return _SoftWareVer; }
            set { _SoftWareVer = value; }
        }

        /// <summary>
        /// 软件更新列表文件地址
        /// </summary>
        public string UpdateInfoUrl
        {
            get { return _UpdateInfoUrl; }
            set { _UpdateInfoUrl = value; }
        }

        
        /// <summary>
        /// 所有版本更新软件的提示
        /// </summary>
        public string UpdateAllContent
        {
            get
            {
                if (UpdateInfoList == null)
                {
                    return "";
                }
                else
                {
                    string str = "";
                    // Each entry's ToString already ends with a line break, so appending another
                    // separates entries with a blank line.
                    for (int i = 0; i < UpdateInfoList.Count; i++)
                    {
                        str = str + UpdateInfoList[i].ToString() + "\n";
                    }
                    return str;
                }

            }
        }

        /// <summary>
        /// 最新一次版本更新软件的提示
        /// </summary>
        public string UpdateLastContent
        {
            get
            {
                if (UpdateInfoList == null)
                {
                    return "";
                }
                else
                {
                    if (UpdateInfoList.Count == 0)
                    {
                        return "";
                    }
                    else
                    {
                        // Index 0 is the first qualifying entry in file order, so it is the newest
                        // only if the XML lists the newest version first.
                        return UpdateInfoList[0].ToString() + "\n";
                    }
                }

            }
        }

        /// <summary>
        /// 最后一次版本的下载地址
        /// </summary>
        public string UpdateLastDownLoadUrl
        {
            get
            {
                if (UpdateInfoList == null)
                {
                    return "";
                }
                else
                {
                    if (UpdateInfoList.Count == 0)
                    {
                        return "";
                    }
                    else
                    {
                        // Reads the same first entry as UpdateLastContent, and yields an empty
                        // string when nothing qualified.
                        return UpdateInfoList[0].DownLoadFileUrl;
                    }
                }

            }
        }

        /// <summary>
        /// Kept private so callers see the entries only through the text and URL properties above.
        /// </summary>
        private List<SoftwareVerInfo> UpdateInfoList
        {
            get { return _UpdateInfoList; }
            set { _UpdateInfoList = value; }
        }

        /// <summary>
        /// The list starts empty, so the text properties return "" until UpdateCheck finds
        /// something.
        /// </summary>
        public Update(string softwareVer, string updateInfoUrl)
        {
            SoftWareVer = softwareVer;
            UpdateInfoUrl = updateInfoUrl;
            UpdateInfoList = new List<SoftwareVerInfo>();
        }

        /// <summary>
        /// 检查是否有更新，请初始化设置UpdateInfoUrl 和 SoftwareVer
        /// </summary>
        /// <returns>
        /// true:有更新
        /// false:无更新
        /// </returns>
        public bool UpdateCheck()
        {
            bool bNeedUpdate = false;
            if (UpdateInfoList != null)
            {
                // Clearing first means a failed or empty check leaves no entries from an earlier
                // call.
                UpdateInfoList.Clear();
            }
            else
            {
                UpdateInfoList = new List<SoftwareVerInfo>();
            }
            // Only the empty string stops here; other unusable addresses are handled by the load
            // and the list check below.
            if (UpdateInfoUrl == "")
            {
                return bNeedUpdate;
            }

            // Resetting the static before loading lets the check below tell a real load from data
            // left by an earlier call. A path that DeSerializeXML skips leaves the static null.
            UpdateAllInfo.AllUpdateInfoList = null;
            try
            {
                // The return value is not needed, because constructing UpdateAllInfo and filling
                // AllUpdateInfoListS writes straight into the static AllUpdateInfoList.
                XmlFileStorage.DeSerializeXML<UpdateAllInfo>(UpdateInfoUrl);
            }
            catch
            {
                // Any load or parse error is reported as no update.
                return bNeedUpdate;
            }


            if (UpdateAllInfo.AllUpdateInfoList == null || UpdateAllInfo.AllUpdateInfoList.Count == 0)
            {
                return bNeedUpdate;
            }


            foreach (SoftwareVerInfo ss in UpdateAllInfo.AllUpdateInfoList)
            {
                // Entries with ShowThisUpdate false are never offered, and false is also what an
                // entry gets when that element is missing.
                if (!ss.ShowThisUpdate)
                {
                    continue;
                }

                if (!CompareVersion(SoftWareVer, ss.SoftwareVer))
                {
                    continue;
                }

                bNeedUpdate = true;
                UpdateInfoList.Add(ss);
            }



            return bNeedUpdate;
        }



        /// <summary>
        /// Returns true only when vlast is strictly greater than vbefore, comparing the
        /// dot-separated parts as integers from left to right. For example, "1.2.3" against
        /// "1.10.0" finds 1 equal to 1, then 2 less than 10, so the result is true. "1.2" against
        /// "1.2.0" has different part counts and gives false, as do equal versions and blank input.
        /// </summary>
        private bool CompareVersion(string vbefore, string vlast)
        {
            bool bIsLastBigger = false;

            if (vbefore.Trim() == "" || vlast.Trim() == "")
            {
                return bIsLastBigger;
            }

            string[] v1 = vbefore.Split(new char[] { '.' });
            string[] v2 = vlast.Split(new char[] { '.' });
            if (v1.Length != v2.Length)
            {
                return bIsLastBigger;
            }

            int i1 = 0;
            int i2 = 0;
            for (int i = 0; i < v1.Length; i++)
            {
                i1 = 0;
                i2 = 0;
                // A non-integer part gives false only if the loop reaches it, since the loop stops
                // at the first pair of parts that differ.
                if (!int.TryParse(v1[i], out i1) || !int.TryParse(v2[i], out i2))
                {
                    return bIsLastBigger;
                }
                if (i1 < i2)
                {
                    bIsLastBigger = true;
                    break;
                }
                if (i1 > i2)
                {
                    break;
                }
            }

            return bIsLastBigger;
        }


    }

    /// <summary>
    /// 所有软件的更新信息
    /// </summary>
    [XmlRoot("UpdateManager")]
    public class UpdateAllInfo
    {
        /// <summary>
        /// Static storage shared by every UpdateAllInfo and Update, holding the list from the most
        /// recent load.
        /// </summary>
        private static List<SoftwareVerInfo> _AllUpdateInfoList;

        public static List<SoftwareVerInfo> AllUpdateInfoList
        {
            get { return UpdateAllInfo._AllUpdateInfoList; }
            set { UpdateAllInfo._AllUpdateInfoList = value; }
        }

        /// <summary>
        /// XmlSerializer uses only this instance property, mapping each UpdateInfo element under
        /// the UpdateManager root to a SoftwareVerInfo. The static property is not serialized, so
        /// this one is the route to it.
        /// </summary>
        [XmlElement("UpdateInfo")]
        public List<SoftwareVerInfo> AllUpdateInfoListS
        {
            get { return UpdateAllInfo.AllUpdateInfoList; }
            set { UpdateAllInfo.AllUpdateInfoList = value; }
        }

        public UpdateAllInfo()
        {
            // Every construction, including the one the serializer performs, replaces the shared
            // list with an empty one.
            AllUpdateInfoListS = new List<SoftwareVerInfo>();
        }

    }

    /// <summary>
    /// 一个软件版本的更新信息
    /// </summary>
    public class SoftwareVerInfo
    {
        private string _SoftwareName;
        private string _SoftwareFullName;
        private string _SoftwareVer;
        private string _DownLoadFileUrl;
        private string _UpdateTime;
        private string _UpdateContent;

        private bool _ShowThisUpdate;
        /// <summary>
        /// 名字
        /// </summary>
        [XmlElement("Name")]
        public string SoftwareName
        {
            get { return _SoftwareName; }
            set { _SoftwareName = value; }
        }

        /// <summary>
        /// 全称
        /// </summary>
        [XmlElement("FullName")]
        public string SoftwareFullName
        {
            get { return _SoftwareFullName; }
            set { _SoftwareFullName = value; }
        }
        /// <summary>
        /// 版本
        /// </summary>
        [XmlElement("Ver")]
        public string SoftwareVer
        {
            get { return _SoftwareVer; }
            set { _SoftwareVer = value; }
        }
        /// <summary>
        /// 下载地址
        /// </summary>
        [XmlElement("DownLoadFileUrl")]
        public string DownLoadFileUrl
        {
            get { return _DownLoadFileUrl; }
            set { _DownLoadFileUrl = value; }
        }

        /// <summary>
        /// 更新时间
        /// </summary>
        [XmlElement("UpdateTime")]
        public string UpdateTime
        {
            get { return _UpdateTime; }
            set { _UpdateTime = value; }
        }

        /// <summary>
        /// 更新内容
        /// </summary>
        [XmlElement("UpdateTip")]
        public string UpdateContent
        {
            get { return _UpdateContent; }
            set { _UpdateContent = value; }
        }

        /// <summary>
        /// 是否显示此次更新
        /// </summary>
        [XmlElement("ShowThisUpdate")]
        public bool ShowThisUpdate
        {
            get { return _ShowThisUpdate; }
            set { _ShowThisUpdate = value; }
        }


        /// <summary>
        /// Puts the full name, update time and version on one line joined by fixed text, then the
        /// update text on the next line, ending with a line break.
        /// </summary>
        public override string ToString()
        {
            string s = "";
            s = string.Format(@"{0} {1}更新到{2}：
{3}
", SoftwareFullName,UpdateTime, SoftwareVer, UpdateContent);
            return s;
        }

        /// <summary>
        /// Two entries are equal when their ToString text matches, so entries differing only in
        /// name, download address or ShowThisUpdate compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return this.ToString() == obj.ToString();
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
