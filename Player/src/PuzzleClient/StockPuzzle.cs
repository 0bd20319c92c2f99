/*
 * XML-serializable record of one stock puzzle. Each field maps to an attribute, and the category
 * is one value of a fixed enumeration.
 */
using System.Xml.Serialization;
using System.Xml;

namespace PuzzleClient
{
    public enum CategoryEnum
    {
        Birds,
        Animals,
        Other,
        Architecture,
        Flowers,
        Wilderness,
        Landscape,
        Nature,
        Video
    }

    public class StockPuzzle
    {
        [XmlAttribute]
        public string ImageUrl;

        private string _PublicImageUrl;

        [XmlAttribute]
        public string PublicImageUrl
        {
            get
            {
                return _PublicImageUrl;
            }
            set
            {
                _PublicImageUrl = value;
            }
        }

        /// <summary>
        /// XmlSerializer writes and reads this by enum member name, so renaming a member breaks
        /// existing XML.
        /// </summary>
        [XmlAttribute]
        public CategoryEnum Category;

        [XmlAttribute]
        public int Rating;

        [XmlAttribute]
        public string Description;

        [XmlAttribute]
        public string Filename;

        /// <summary>
        /// Stored under the attribute name Id, not the field name.
        /// </summary>
        [XmlAttribute("Id")]
        public string PuzzleId;

    }
}
