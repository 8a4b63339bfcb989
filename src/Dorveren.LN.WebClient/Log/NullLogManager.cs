/*
 * Provides a logger that discards every message and reports all levels as disabled, and a manager
 * that returns one.
 */
using System;

namespace Dorveren.LN.WebClient.Log
{
    class NullLogger : ILogger
    {
        public void Debug(string message)
		{
			// do nothing
        }

        public void Info(string message)
		{
			// do nothing
        }

        public void Error(string message)
		{
			// do nothing
        }

        public void Error(string message, Exception exception)
		{
			// do nothing
        }

        /// <summary>
        /// Returning false lets callers that check the flags skip building messages at all.
        /// </summary>
        public bool IsDebugEnabled
        {
            get { return false; }
        }

        public bool IsInfoEnabled
        {
            get { return false; }
        }

        public bool IsErrorEnabled
        {
            get { return false; }
        }
    }

    class NullLogManager : ILogManager
    {
        /// <summary>
        /// A new NullLogger is returned on each call, whatever type T is.
        /// </summary>
        public ILogger GetLogger<T>()
        {
            return new NullLogger();
        }
    }
}
