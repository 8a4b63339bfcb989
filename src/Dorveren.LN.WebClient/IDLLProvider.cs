using System.IO;
using System.Threading.Tasks;

namespace Dorveren.LN.WebClient
{
    /// <summary>
    /// Sends a DLL call request (XML) to LN and returns the reply stream, which must be seekable.
    /// </summary>
    public interface IDLLProvider
    {
        Task<Stream> ExecuteDLLAsync(Stream requestStream);
    }
}
