/*
 * Holds integer and string values that XmlSerializer reads from elements named company,
 * companydesc, currentpack, firstdayofweek, lnuser, userdesc and timeout.
 */
using System.Xml.Serialization;

namespace Dorveren.LN.WebClient
{
    public class ConnectResponse
    {
        [XmlElement("company")]
        public int Company { get; set; }

        [XmlElement("companydesc")]
        public string Companydesc { get; set; }

        [XmlElement("currentpack")]
        public string Currentpack { get; set; }

        [XmlElement("firstdayofweek")]
        public int Firstdayofweek { get; set; }

        [XmlElement("lnuser")]
        public string Lnuser { get; set; }

        /// <summary>
        /// Unlike the other properties, this name does not follow its element name userdesc.
        /// </summary>
        [XmlElement("userdesc")]
        public string LnuserDescription { get; set; }

        [XmlElement("timeout")]
        public int Timeout { get; set; }
    }
}
