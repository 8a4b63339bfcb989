namespace Dorveren.LN.WebClient.Bde
{
  /// <summary>
  /// Body of a failed BDE call.
  /// </summary>
  public class ResultMessage
  {
    public string Message { get; set; }
  }

  /// <summary>
  /// InformationArea element of a BDE reply.
  /// </summary>
  public class InformationArea
  {
  }
}
