/*
 * Holds one bookmark entry as five strings (title, URL, description, category and an open flag),
 * which XmlSerializer writes under elements of the same names. Identity rests on the URL alone.
 * ToString returns it, and Equals compares it with the other object's ToString, so two entries
 * with the same URL but different titles count as equal. SouCangHelper reads the five fields in
 * this order to build its form post.
 */
namespace BaiDuSouCang
{
    using System;
    using System.ComponentModel;
    using System.Xml.Serialization;

    [Serializable]
    public class CangUrlInfo
    {
        private string title;
        private string url;
        private string description;
        private string category;
        private string open;

        [XmlElement("Title")]
        public string Title
        {
            get
            {
                return this.title;
            }
            set
            {
                this.title = value;
            }
        }

        [XmlElement("Url")]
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

        [XmlElement("Description")]
        public string Description
        {
            get
            {
                return this.description;
            }
            set
            {
                this.description = value;
            }
        }

        [XmlElement("Category")]
        public string Category
        {
            get
            {
                return this.category;
            }
            set
            {
                this.category = value;
            }
        }

        [XmlElement("Open")]
        public string Open
        {
            get
            {
                return this.open;
            }
            set
            {
                this.open = value;
            }
        }

        /// <summary>
        /// Every field starts as an empty string except Open, which starts at "0", so none is null
        /// when serialized or posted.
        /// </summary>
        public CangUrlInfo()
        {
            this.Title = "";
            this.Url = "";
            this.Description = "";
            this.Category = "";
            this.Open = "0";
        }

        public override string ToString()
        {
            return this.Url;
        }

        public override bool Equals(object obj)
        {
            return (obj != null) && (this.Url == obj.ToString());
        }
    }
}
