/*
 * Runs a remote DLL function call by turning a DLLCall into an XML request, passing it to an
 * IDLLProvider and writing the reply back into the same DLLCall. ExecuteDLLAsync drives the path:
 * SerializeRequest fills a memory stream, the provider returns a response stream, and
 * DeserializeResponse dispatches on the root element. A reply element fills the return value and
 * the out and inout parameters in their declared order, while an error element becomes an
 * InvalidOperationException. The DLLCall is both input and output, so its ReturnValue scope and
 * parameter values change during a call.
 */
using System;
using Dorveren.LN.WebClient.Dll;
using System.Xml;
using System.Xml.Serialization;
using Dorveren.LN.WebClient;
using System.Threading.Tasks;
using System.IO;
using System.Text;

namespace Dorveren.LN.WebClient.Dll
{
    public class DLLWebClient
    {
        private IDLLProvider m_webClient;
        /// <summary>
        /// Mapping the empty prefix to the empty namespace makes XmlSerializer omit its default xsi
        /// and xsd namespace declarations on each serialized parameter.
        /// </summary>
        private static XmlSerializerNamespaces s_emptyNamespace;
        static DLLWebClient()
        {
            s_emptyNamespace = new XmlSerializerNamespaces();
            s_emptyNamespace.Add("", "");
        }

        public DLLWebClient(IDLLProvider webClient)
        {
            m_webClient = webClient;
        }

        /// <summary>
        /// Returns nothing itself; the results land in dllcall's ReturnValue and output parameters.
        /// </summary>
        public async Task ExecuteDLLAsync(DLLCall dllcall )
        {
            using (MemoryStream requestStream = new MemoryStream())
            {
                SerializeRequest(requestStream, dllcall);
                // Rewinding is needed because the writer leaves the position at the end of the
                // written XML, and the provider would otherwise read nothing.
                requestStream.Position = 0;
                Stream response = await m_webClient.ExecuteDLLAsync(requestStream);
                // Runs while the request stream is still open, which is disposed only after the
                // reply has been read.
                DeserializeResponse(response, dllcall);
            }
        }

        private void SerializeRequest(MemoryStream requestStream, DLLCall dllcall)
        {
            // Disposing the writer at the end of this block flushes the XML into the stream before
            // the caller rewinds it.
            using (XmlWriter writer = XmlWriter.Create(requestStream))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement("constructor");
                writer.WriteAttributeString("language", "BaanDLL");
                writer.WriteElementString("dll", dllcall.DllName);
                writer.WriteStartElement("method");
                DLLType returnValue = dllcall.ReturnValue;
                if (returnValue != null)
                {
                    // A return value with a data or container type is marked as output, so the
                    // server knows to send it back; otherwise its scope is left empty.
                    if (returnValue.DataType != DataType.NONE || returnValue.ContainerType != ContainerType.NONE)
                    {
                        returnValue.Scope = ParameterScope.OUT;
                    }
                    else
                    {
                        returnValue.Scope = ParameterScope.EMPTY;
                    }
                    returnValue.WriteXml(writer);
                }
                // The function name is written as text inside the method element, after any return
                // value XML.
                writer.WriteValue(dllcall.Function);
                writer.WriteEndElement();
                // With null Parameters no parameters element is written at all.
                if (dllcall.Parameters != null)
                {
                    writer.WriteStartElement("parameters");
                    foreach (DLLType param in dllcall.Parameters)
                    {
                        // Each parameter is serialized by its runtime type, so subclasses of
                        // DLLType keep their own element names and fields.
                        XmlSerializer parameterXmlSerializer = new XmlSerializer(param.GetType(), "");
                        parameterXmlSerializer.Serialize(writer, param, s_emptyNamespace);
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
        }

        private void DeserializeResponse(Stream response, DLLCall dllcall)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            // Auto conformance accepts either a full document or a fragment as the reply.
            settings.ConformanceLevel = ConformanceLevel.Auto;

            // Requires a seekable response stream, since reading starts again from its beginning.
            response.Position = 0;
            using (XmlReader reader = XmlReader.Create(response, settings))
            {
                // An empty or non-element root is ignored, leaving dllcall unchanged.
                if (reader.MoveToContent() == XmlNodeType.Element && reader.IsStartElement() && !reader.IsEmptyElement)
                {
                    switch (reader.Name)
                    {
                        case "reply":
                            // Steps inside the reply element so the subtree reader begins at its
                            // first child.
                            reader.ReadStartElement();
                            using (XmlReader subreader = reader.ReadSubtree())
                            {
                                DeserializeSuccessResponse(subreader, dllcall);
                            }
                            break;
                        case "error":
                            // This call always throws, so an error reply never returns normally.
                            DeserializeErrorResponse(reader, dllcall);
                            break;
                        default:
                            throw new InvalidOperationException("Unexpected element:" + reader.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Output values are matched by position, not by element name: the element named after the
        /// function goes to the return value, and each other child goes to the next out or inout
        /// parameter.
        /// </summary>
        private void DeserializeSuccessResponse(XmlReader reader, DLLCall dllcall)
        {
            if (reader.MoveToContent() == XmlNodeType.Element)
            {
                if (reader.IsEmptyElement)
                {
                    return;
                }
                // Found before reading, so the first child element already has a target parameter.
                int parameterIndex = NextOutputParameter(dllcall.Parameters, -1);
                // Consumes the wrapper element so the loop walks its children.
                reader.ReadStartElement();
                reader.MoveToContent();
                if (reader.MoveToContent() == XmlNodeType.Element)
                {
                    while (!reader.EOF)
                    {
                        if (reader.IsStartElement() && !reader.IsEmptyElement)
                        {
                            if (reader.Name == dllcall.Function)
                            {
                                DeserializeReturnValue(reader, dllcall.ReturnValue);
                            }
                            else
                            {
                                // Reading through a subtree reader keeps the parameter's ReadXml
                                // within this one element.
                                using (XmlReader subreader = reader.ReadSubtree())
                                {
                                    // Once the output parameters run out, the index is -2, so
                                    // extra elements are read past without being stored.
                                    if (parameterIndex >= 0)
                                    {
                                        DLLType param = dllcall.Parameters[parameterIndex];
                                        param.ReadXml(subreader);
                                        parameterIndex = NextOutputParameter(dllcall.Parameters, parameterIndex);
                                    }
                                }
                            }
                        }
                        else if (reader.IsStartElement() && reader.Name != dllcall.Function && parameterIndex >= 0)
                        {
                            // An empty element is an empty value and still takes the next output
                            // parameter.
                            dllcall.Parameters[parameterIndex].ReadXml(reader);
                            // Example: with scopes IN, OUT, INOUT the first element fills index 1,
                            // the second fills index 2, and a third finds none.
                            parameterIndex = NextOutputParameter(dllcall.Parameters, parameterIndex);
                        }
                        else
                        {
                            reader.Read();
                        }
                    }
                }
            }
        }

        private void DeserializeReturnValue(XmlReader reader, DLLType returnValue)
        {
            // A plain value reads straight from the function element, while an ELEMENTS container
            // first steps inside it and reads its children as a subtree.
            if (returnValue.ContainerType == ContainerType.NONE)
            {
                returnValue.ReadXml(reader);
            }
            else if (returnValue.ContainerType == ContainerType.ELEMENTS)
            {
                reader.ReadStartElement();
                using (XmlReader subReader = reader.ReadSubtree())
                {
                    returnValue.ReadXml(subReader);
                }
            }
            else
            {
                // Any other container type throws here.
                throw new NotImplementedException("array type, not yet implemented.");
            }
        }

        private void DeserializeErrorResponse(XmlReader reader, DLLCall dllcall)
        {
            StringBuilder message = new StringBuilder();
            // Enters the error element so its children can be read one by one.
            reader.ReadStartElement();
            while (!reader.EOF)
            {
                if (reader.IsStartElement())
                {
                    // The text of each child element is joined with no separator, so message A and
                    // info B give "AB".
                    message.Append(reader.ReadElementContentAsString());
                }
                else
                {
                    reader.Read();
                }
            }
            // The collected text becomes the exception message.
            throw new InvalidOperationException(message.ToString());
        }

        // search for next out or inout parameter
        private int NextOutputParameter(DLLType[] parameters, int previousIndex)
        {
            // -2 means no further output parameter; it is also returned when parameters is null.
            int result = -2;
            if (parameters != null)
            {
                // Searching starts after the previous hit; passing -1 starts at index 0.
                result = previousIndex + 1;
                for (; result < parameters.Length; ++result)
                {
                    ParameterScope scope = parameters[result].Scope;
                    if (scope == ParameterScope.OUT || scope == ParameterScope.INOUT)
                    {
                        return result;
                    }
                }
                // When the loop finds no out or inout parameter, result equals the length and
                // becomes -2.
                if (result >= parameters.Length)
                {
                    result = -2;
                }
            }
            return result;
        }
    }
}
