namespace Dorveren.LN.WebClient.Bde
{
  /// <summary>
  /// Input of a BDE method: the BDE, the record (BdeModel) or a raw DataArea XML text that is sent
  /// instead of it, and the values that go into the ControlArea.
  /// </summary>
  public class BDERequestData<T>
  {
    public string BdeName { get; set; }

    public T BdeModel { get; set; }

    public string DataArea { get; set; }

    public bool DiscardResponseData { get; set; }

    public string Filter { get; set; }

    public string SelectionAttributes { get; set; }

    public string ProcessingScope { get; set; }

    public int Locn { get; set; }

    public int MaxNumberOfObjects { get; set; }

    public int IteratorFetchSize { get; set; }
  }
}
