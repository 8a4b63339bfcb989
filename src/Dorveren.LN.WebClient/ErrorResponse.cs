/*
 * Maps the message, info, stacktrace and disconnected child elements of an XML error element onto
 * properties.
 */
using System.Xml.Serialization;

namespace Dorveren.LN.WebClient
{
    [XmlType("error")]
    public class ErrorResponse
    {
        [XmlElement("message")]
        public string Message { get; set; }
        [XmlElement("info")]
        public string Info { get; set; }
        [XmlElement("stacktrace")]
        public string Stacktrace { get; set; }
        [XmlElement("disconnected")]
        public bool Disconnected { get; set; }
    }
}
