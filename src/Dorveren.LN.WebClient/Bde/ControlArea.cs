namespace Dorveren.LN.WebClient.Bde
{
  /// <summary>
  /// ControlArea element of BDE requests and replies; in a List reply, IteratorId names the next
  /// page (0: no more pages).
  /// </summary>
  public class ControlArea
  {
    public bool LocalTime { get; set; }

    public Filter Filter { get; set; }

    public string SelectionAttributes { get; set; }

    public string ProcessingScope { get; set; }

    public string MobileId { get; set; }

    public int Locn { get; set; }

    public int MaxNumberOfObjects { get; set; }

    public int IteratorFetchSize { get; set; }

    public int IteratorId { get; set; }
  }

  public class Filter
  {
    public string Expression { get; set; }
  }
}
