/*
 * Keeps one process-wide ILogManager that defaults to a do-nothing manager until a caller assigns
 * another.
 */
namespace Dorveren.LN.WebClient.Log
{
    public static class LogManagerFactory
    {
        public static ILogManager LogManager
        {
            get
            {
                return m_logManager;
            }
            set
            {
                m_logManager = value;
            }
        }

        private static ILogManager m_logManager = new NullLogManager();
    }

    internal class NamespaceDoc
    {
    }

}
