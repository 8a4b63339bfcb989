/*
 * Exception that carries an ErrorResponse and uses its Message as the exception message.
 */
using System;

namespace Dorveren.LN.WebClient
{
    public class ServerException : Exception
    {
        public ErrorResponse ServerError { get; private set; }

        /// <summary>
        /// A null error throws NullReferenceException when its Message is read.
        /// </summary>
        public ServerException(ErrorResponse error) : base(error.Message)
        {
            this.ServerError = error;
        }

        public ServerException(string message) : base(message)
        {
        }
    }
}
