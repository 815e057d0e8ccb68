/*
 * The XML root element countries deserializes into an array with one entry per country element.
 */
using System.Xml.Serialization;

namespace LanveBex.Library.Model
{
    [XmlRoot(ElementName = "countries")]
    public class CountryPhoneCodes
    {
        [XmlElement("country")]
        public CountryPhoneCode[] PhoneCode { get; set; }
    }
}
