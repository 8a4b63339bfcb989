using System;

namespace Dorveren.LN.WebClient.Log
{
    /// <summary>
    /// Logger the library writes its diagnostics to; the Is...Enabled properties let callers skip
    /// building messages for levels that are off.
    /// </summary>
    public interface ILogger
    {
        void Debug(string message);

        void Info(string message);

        void Error(string message);

        void Error(string message, Exception exception);

        bool IsDebugEnabled { get; }

        bool IsInfoEnabled { get; }

        bool IsErrorEnabled { get; }
    }
}
