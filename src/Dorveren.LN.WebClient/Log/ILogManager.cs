namespace Dorveren.LN.WebClient.Log
{
    /// <summary>
    /// Logging backend set on <see cref="LogManagerFactory"/>; hands out a logger per class.
    /// </summary>
    public interface ILogManager
    {
        ILogger GetLogger<T>();
    }
}
