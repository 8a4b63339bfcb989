using System.Runtime.Serialization;

namespace Dorveren.Cloud.Printing
{
    /// <summary>
    /// How a command the service ran on a file ended: normally with an exit code, by timeout, or
    /// with an error.
    /// </summary>
    [DataContract]
    public class CommandStatus
    {
        [DataMember]
        public bool FinishedNormally { get; set; }

        [DataMember]
        public int ExitCode { get; set; }

        [DataMember]
        public bool TimeoutOccurred { get; set; }

        [DataMember]
        public bool ErrorOccurred { get; set; }

        [DataMember]
        public string ErrorMessage { get; set; }

        [DataMember]
        public string ConsoleOutput { get; set; }

        /// <summary>
        /// The command finished by itself with exit code 0.
        /// </summary>
        public bool IsOK
        {
            get { return this.FinishedNormally && this.ExitCode == 0; }
        }
    }
}
