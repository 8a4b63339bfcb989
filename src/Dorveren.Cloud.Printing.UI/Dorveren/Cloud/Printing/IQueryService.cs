/*
 * Declares a WCF service contract whose operations list and upload printers, test a connection,
 * check file shares and printer queues, run a command with a timeout, delete files, and list,
 * create and check folders. Operations that take LNConnectionData act on the remote side, while
 * the others take only a path. An enum lists the possible file-share availability outcomes.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Printing;

namespace Dorveren.Cloud.Printing
{
    [ServiceContract]
    public interface IQueryService
    {
        [OperationContract]
        List<string> GetAvailablePrinters(LNConnectionData connData);

        [OperationContract]
        string TestConnection(LNConnectionData connData);

        /// <summary>
        /// The message parameter is passed by reference, so the operation can hand a text back
        /// alongside its void result.
        /// </summary>
        [OperationContract]
        void UploadPrinters(LNConnectionData connData, ref string message);

        [OperationContract]
        bool FileShareOK(string uncPath);

        [OperationContract]
        PrintQueueStatus GetPrinterStatus(string uncPath);

        [OperationContract]
        CommandStatus ExecuteCommand(string command, string arguments, string fileName, int timeout);

        [OperationContract]
        bool DeleteFile(string filePath);

        [OperationContract]
        List<String> ListFolders(string parentFolder);

        [OperationContract]
        List<String> ListRemoteFolders(LNConnectionData connData, string parentFolder);

        [OperationContract]
        bool CreateFolder(string folderPath);

        [OperationContract]
        bool CreateRemoteFolder(LNConnectionData connData, string folderPath);

        [OperationContract]
        FolderStatus CheckFolder(string folderPath);

        [OperationContract]
        FolderStatus CheckRemoteFolder(LNConnectionData connData, string folderPath);
    }

    public enum FileShareAvailabilityStatus
    {
        Available,
        AccessDenied,
        NonExistent,
        Unknown
    }
}
