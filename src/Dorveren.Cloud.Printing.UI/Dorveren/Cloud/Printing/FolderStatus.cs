using System.Runtime.Serialization;

namespace Dorveren.Cloud.Printing
{
    /// <summary>
    /// What the service found for a local or LN folder. IsUnknown means it could not be checked;
    /// LibraryUnavailable means the LN folders library could not be reached.
    /// </summary>
    [DataContract]
    public class FolderStatus
    {
        [DataMember]
        public bool Exists { get; set; }

        [DataMember]
        public bool IsWritable { get; set; }

        [DataMember]
        public bool IsUnknown { get; set; }

        [DataMember]
        public bool LibraryUnavailable { get; set; }
    }
}
