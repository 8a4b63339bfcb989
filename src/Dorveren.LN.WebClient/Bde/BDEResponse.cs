using System.IO;

namespace Dorveren.LN.WebClient.Bde
{
  /// <summary>
  /// Raw reply of one BDE call. A return value other than 0 makes it a failure, whose body is a
  /// <see cref="ResultMessage"/>.
  /// </summary>
  public class BDEResponse
  {
    public BDEResponse(Stream responseStream, int returnValue)
    {
      ResponseStream = responseStream;
      IsSuccess = returnValue == 0;
    }

    public Stream ResponseStream { get; private set; }

    public bool IsSuccess { get; private set; }

    public ResultMessage ErrorResult { get; set; }

    public ControlArea ControlArea { get; set; }

    public InformationArea InformationArea { get; set; }
  }
}
