/*
 * A data contract that carries one LN connection's settings as eight string properties. Each
 * property is marked DataMember with no Name or Order, so it is serialized under its property
 * name, and DataContractSerializer writes such members in alphabetical order. It can be built
 * empty and filled through its setters, or filled in one step by the eight-argument constructor.
 */
using System.Runtime.Serialization;

namespace Dorveren.Cloud.Printing
{
    /// <summary>
    /// The settings of one LN connection, sent to the service with every call that acts on LN.
    /// The password travels encrypted.
    /// </summary>
    [DataContract]
    public class LNConnectionData
    {
        public LNConnectionData()
        {
        }

        /// <summary>
        /// Copies each argument to the property of the same name, in the order given, with no
        /// checks. Null or empty values are stored as they are.
        /// </summary>
        public LNConnectionData(string authenticationType, string baseURL, string environment, string username, string encryptedPassword, string command, string ionapiJson, string connectionName)
        {
            this.AuthenticationType = authenticationType;
            this.BaseURL = baseURL;
            this.Environment = environment;
            this.Username = username;
            this.EncryptedPassword = encryptedPassword;
            this.Command = command;
            this.IonapiJson = ionapiJson;
            this.ConnectionName = connectionName;
        }

        [DataMember]
        public string AuthenticationType { get; set; }

        [DataMember]
        public string BaseURL { get; set; }

        [DataMember]
        public string Environment { get; set; }

        [DataMember]
        public string Username { get; set; }

        [DataMember]
        public string EncryptedPassword { get; set; }

        [DataMember]
        public string Command { get; set; }

        [DataMember]
        public string IonapiJson { get; set; }

        [DataMember]
        public string ConnectionName { get; set; }
    }
}
