using System.Collections.Generic;

namespace Dorveren.LN.WebClient.Bde
{
  /// <summary>
  /// Typed reply of a BDE method: the records of the DataArea, or the failure in ErrorResult.
  /// </summary>
  public class BDEResponseData<T>
  {
    public List<T> DataArea { get; set; }

    public ResultMessage ErrorResult { get; set; }

    public InformationArea InformationArea { get; set; }
  }
}
