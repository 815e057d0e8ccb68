using System.Xml.Serialization;

namespace LanveBex.Library.Model
{
    /// <summary>
    /// One "country" element: its name, ISO code and calling code.
    /// </summary>
    public class CountryPhoneCode
    {
        [XmlElement("name")]
        public string Name { get; set; }
        [XmlElement("code")]
        public string Code { get; set; }
        [XmlElement("phoneCode")]
        public string PhoneCode { get; set; }
    }
}
