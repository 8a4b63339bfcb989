using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Dorveren.LN.WebClient.Dll
{
    public enum DataType
    {
        NONE,
        LONG,
        STRING
    }

    public enum ContainerType
    {
        NONE,
        ELEMENTS
    }

    public enum ParameterScope
    {
        IN,
        OUT,
        INOUT,
        EMPTY
    }

    /// <summary>
    /// A parameter or return value of a DLL call. It writes its type, container and scope as
    /// attributes of the element it is written into (a "parameter" element, or "method" for the
    /// return value), followed by its value for IN and INOUT: the text, or one "element" child per
    /// item of an ELEMENTS container. Reading takes the text, or the text of each child element.
    /// </summary>
    [XmlRoot("parameter")]
    public class DLLType : IXmlSerializable
    {
        public DataType DataType { get; set; }

        public ContainerType ContainerType { get; set; }

        public ParameterScope Scope { get; set; }

        /// <summary>
        /// The value as text, when ContainerType is NONE.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// The items, when ContainerType is ELEMENTS.
        /// </summary>
        public List<string> Elements { get; set; }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            reader.MoveToContent();
            XElement element = (XElement)XNode.ReadFrom(reader);
            if (this.ContainerType == ContainerType.ELEMENTS)
            {
                this.Elements = element.Elements().Select(item => item.Value).ToList();
            }
            else
            {
                this.Value = element.Value;
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("type", this.DataType.ToString());
            writer.WriteAttributeString("container", this.ContainerType.ToString());
            writer.WriteAttributeString("scope", this.Scope.ToString());
            if (this.Scope == ParameterScope.IN || this.Scope == ParameterScope.INOUT)
            {
                if (this.ContainerType == ContainerType.ELEMENTS)
                {
                    foreach (string item in this.Elements)
                    {
                        writer.WriteElementString("element", item);
                    }
                }
                else
                {
                    writer.WriteString(this.Value);
                }
            }
        }
    }
}
