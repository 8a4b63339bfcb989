namespace Dorveren.LN.WebClient.Dll
{
    /// <summary>
    /// One call of a function in an LN DLL; after <see cref="DLLWebClient.ExecuteDLLAsync"/> the
    /// return value and the OUT and INOUT parameters hold the reply.
    /// </summary>
    public class DLLCall
    {
        public string DllName { get; set; }

        public string Function { get; set; }

        /// <summary>
        /// Null, or NONE and NONE, when the function's return value is not wanted.
        /// </summary>
        public DLLType ReturnValue { get; set; }

        public DLLType[] Parameters { get; set; }
    }
}
