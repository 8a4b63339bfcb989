using System;
using System.IO;
using System.Threading.Tasks;
using System.Xml;

namespace Dorveren.LN.WebClient.Bde
{
  /// <summary>
  /// Sends a BDE request (XML) to LN and returns the reply with its BDE return value.
  /// </summary>
  public interface IBDEProvider
  {
    Task<BDEResponse> ExecuteBDEAsync(String bdeName, String bdeMethod, Stream requestStream);
  }

  /// <summary>
  /// Called with a reader on the DataArea element of a reply.
  /// </summary>
  public delegate void DataAreaReceived(XmlReader reader);
}
