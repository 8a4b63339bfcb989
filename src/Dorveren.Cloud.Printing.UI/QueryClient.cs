/*
 * Wraps a WCF client for the query service and forwards each call to the shared channel, writing
 * Trace messages before and after. Failures are handled in one of three ways: most methods log the
 * error and rethrow, DeleteFile logs it and returns false, and ExecuteCommand logs it and returns
 * null. ExecuteCommand widens the channel's OperationTimeout for its call and afterwards sets it
 * to a fixed one minute, which then applies to every later call on this client. AbortChannel is
 * there for callers to release the channel after a failed call.
 */
using System;
using System.ServiceModel;
using System.Collections.Generic;
using System.Printing;
using System.Diagnostics;
using System.Text;
using System.IO;
using System.ServiceModel.Description;

namespace Dorveren.Cloud.Printing.UI
{
	public class QueryClient : ClientBase<IQueryService>
	{
		/// <summary>
		/// Only a service on the same machine can be reached, because the address uses localhost.
		/// Under Mono, which has no named-pipe client, it uses TCP instead.
		/// </summary>
		public QueryClient()
			: base(Type.GetType("Mono.Runtime") == null ? (System.ServiceModel.Channels.Binding)new NetNamedPipeBinding(NetNamedPipeSecurityMode.None) : new NetTcpBinding(SecurityMode.None),
				new EndpointAddress(Type.GetType("Mono.Runtime") == null ? "net.pipe://localhost/QueryService" : "net.tcp://localhost:8735/QueryService"))
		{
		}

		/// <summary>
		/// Aborts the channel after a failed call, so it is not left open. Under Mono a client
		/// that could not connect has no channel, and Abort tries to connect again and throws;
		/// there is nothing to release then.
		/// </summary>
		internal void AbortChannel()
		{
			try
			{
				Abort();
			}
			catch (Exception)
			{
			}
		}

		public List<string> GetAvailablePrinters(LNConnectionData connData)
		{
			// connData is read before the try block, so a null argument throws
			// NullReferenceException without the error trace below.
			string format = "Trying to query the service for available printers for environment {0} on {1}";
			Trace.TraceInformation(format, connData.Environment, connData.BaseURL);
			try
			{
				// Exceptions from the service or the transport are logged by message only and then
				// rethrown unchanged for the caller to handle.
				List<string> printers = base.Channel.GetAvailablePrinters(connData);
				return printers;
			}
			catch (Exception ex)
			{
				Trace.TraceError("Query failed: {0}", ex.Message);
				throw;
			}

		}

		public string TestConnection(LNConnectionData connData)
		{
			string format = "Trying to query the service for validity of connection parameters for environment {0} on {1}";
			Trace.TraceInformation(format, connData.Environment, connData.BaseURL);
			try
			{
				string message = base.Channel.TestConnection(connData);
				return message;
			}
			catch (Exception ex)
			{
				Trace.TraceError("Query failed: {0}", ex.Message);
				throw;
			}
		}
		public void UploadPrinters(LNConnectionData connData, ref string message)
		{
			Trace.TraceInformation("Trying to upload defined printers for environment {0} on {1}", connData.Environment, connData.BaseURL);
			try
			{
				// message is passed by reference, so the caller's string holds whatever value
				// comes back from the service call.
				base.Channel.UploadPrinters(connData, ref message);
			}
			catch (Exception ex)
			{
				Trace.TraceError("Query failed: {0}", ex.Message);
				throw;
			}
		}
		internal bool fileShareOK(string uncPath)
		{
			Trace.TraceInformation("Testing file share availability.");
			// This call has no try/catch, so a failed call reaches the caller with no error trace.
			bool result = base.Channel.FileShareOK(uncPath);
			if (result)
			{
				Trace.TraceInformation("File share is available.");
			}
			else
			{
				Trace.TraceInformation("File share is not available.");
			}
			return result;
		}
		internal PrintQueueStatus GetPrinterStatus(string uncPath)
		{
			Trace.TraceInformation("Trying to obtain the status of printer '{0}'", uncPath);
			try
			{
				PrintQueueStatus status = base.Channel.GetPrinterStatus(uncPath);
				// The status is written through ToString, so a value with several flags set is
				// logged as a comma-separated list of names.
				Trace.TraceInformation("Status of printer '{0}' is '{1}'", new object[]{ uncPath, status.ToString() });
				return status;
			}
			catch (Exception ex)
			{
				Trace.TraceError("Query failed: {0}", ex.Message);
				throw;
			}
		}
		internal CommandStatus ExecuteCommand(string command, string arguments, string fileName, int timeout )
		{
			Trace.TraceInformation("Trying to execute command '{0} {1}' for file '{2}'", new object[]{ command, arguments, fileName });
			try
			{
				// The client waits one minute longer than the value passed to the service; for
				// example, 5 gives 6 minutes. Zero or a negative value gives a fixed 60 minutes.
				int timeoutMinutes = timeout > 0 ? timeout + 1 : 60;
				
				Trace.TraceInformation("Setting OperationTimeout to {0} minutes", timeoutMinutes);
				((IContextChannel)base.Channel).OperationTimeout = new TimeSpan(0, timeoutMinutes, 0);
			}
			catch( Exception ex )
			{
				Trace.TraceError("Faled to set OperationTimeout: {0}", ex.Message);
			}
			CommandStatus result = null;
			try
			{
				// timeout is sent unchanged; the extra minute applies only on the client side.
				result = base.Channel.ExecuteCommand(command, arguments, fileName, timeout);
			}
			catch (Exception ex)
			{
				// A failed call returns null, after the timeout is reset below.
				Trace.TraceError("Query failed: {0}", ex.Message);
			}

			// The null-conditional checks make a null result, such as one from a failed call, skip
			// all three branches. The flags are tested in this order, so FinishedNormally takes
			// precedence.
			if (result?.FinishedNormally == true)
			{
				Trace.TraceInformation("Command returned with exit code {0}", result.ExitCode);
			}
			else if (result?.TimeoutOccurred == true)
			{
				Trace.TraceInformation("Command did not finish within timeout period");
			}
			else if (result?.ErrorOccurred == true)
			{
				Trace.TraceInformation("Command ended with error: {0}", result.ErrorMessage);
			}

			// This runs whatever the outcome. It sets a fixed one minute rather than restoring the
			// value from before, so later calls on this client use one minute.
			try
			{
				Trace.TraceInformation("Resetting OperationTimeout to 1 minute");
				((IContextChannel)base.Channel).OperationTimeout = new TimeSpan(0, 1, 0);
			}
			catch (Exception ex)
			{
				Trace.TraceError("Faled to reset OperationTimeout: {0}", ex.Message);
			}
			return result;
		}


		public bool DeleteFile(string filePath)
		{
			Trace.TraceInformation("Trying to delete file '{0}'", filePath);
			try
			{
				// A false result is logged as an error and returned. An exception also gives
				// false, so the caller cannot tell a refused deletion from a failed call.
				bool success = base.Channel.DeleteFile(filePath);
				if (success)
				{
					Trace.TraceInformation("Successfully deleted file '{0}'", filePath );
				}
				else
				{
					Trace.TraceError("Failed to delete file '{0}'", filePath );
				}
				return success;
			}
			catch (Exception ex)
			{
				Trace.TraceError("File deletion failed: {0}", ex.Message);
				return false;
			}
		}
		public List<string> ListFolders(string parentFolder)
		{
			Trace.TraceInformation("Trying to list subfolders in local folder '{0}'", parentFolder);
			try
			{
				List<string> subfolders = base.Channel.ListFolders(parentFolder);
				// A null list from the service throws here inside the try, so it is logged and
				// rethrown like a failed call.
				Trace.TraceInformation("Found {0} subfolders", subfolders.Count);
				return subfolders;
			}
			catch (Exception ex)
			{
				Trace.TraceError("ListFolders failed: {0}", ex.Message);
				throw;
			}
		}
		public List<string> ListRemoteFolders(LNConnectionData connData, string parentFolder)
		{
			Trace.TraceInformation("Trying to list subfolders in remote folder '{0}'", parentFolder);
			try
			{
				List<string> subfolders = base.Channel.ListRemoteFolders(connData, parentFolder);
				Trace.TraceInformation("Found {0} subfolders", subfolders.Count);
				return subfolders;
			}
			catch (Exception ex)
			{
				Trace.TraceError("ListRemoteFolders failed: {0}", ex.Message);
				throw;
			}
		}
		public bool CreateFolder(string folderPath)
		{
			Trace.TraceInformation("Trying to create folder '{0}'", folderPath);
			try
			{
				bool success = base.Channel.CreateFolder(folderPath);
				Trace.TraceInformation("CreateFolder returned '{0}'", success);
				return success;
			}
			catch (Exception ex)
			{
				Trace.TraceError("CreateFolder failed: {0}", ex.Message);
				throw;
			}
		}
		public bool CreateRemoteFolder(LNConnectionData connData, string folderPath)
		{
			Trace.TraceInformation("Trying to create remote folder '{0}'", folderPath);
			try
			{
				bool success = base.Channel.CreateRemoteFolder(connData, folderPath);
				Trace.TraceInformation("CreateRemoteFolder returned '{0}'", success);
				return success;
			}
			catch (Exception ex)
			{
				Trace.TraceError("CreateRemoteFolder failed: {0}", ex.Message);
				throw;
			}
		}
		public FolderStatus CheckFolder(string folderPath)
		{
			Trace.TraceInformation("Trying to get status of folder '{0}'", folderPath);
			try
			{
				FolderStatus status = base.Channel.CheckFolder(folderPath);
				StringBuilder statusMessage = new StringBuilder("Folder ");
				// IsUnknown is checked first and overrides Exists. A folder that exists but is
				// read-only logs "Folder exists and is not writable".
				if (status.IsUnknown)
				{
					statusMessage.Append("could not be checked");
				}
				else if (status.Exists)
				{
					statusMessage.Append("exists and is ");
					if (!status.IsWritable)
					{
						statusMessage.Append("not ");
					}
					statusMessage.Append("writable");
				}
				else
				{
					statusMessage.Append("does not exist");
				}
				Trace.TraceInformation(statusMessage.ToString());
				return status;
			}
			catch (Exception ex)
			{
				Trace.TraceError("CheckFolder failed: {0}", ex.Message);
				throw;
			}
		}
		public FolderStatus CheckRemoteFolder(LNConnectionData connData, string folderPath)
		{
			Trace.TraceInformation("Trying to get status of remote folder '{0}'", folderPath);
			try
			{
				// This builds the same log message as CheckFolder; only the service call and the
				// error text differ.
				FolderStatus status = base.Channel.CheckRemoteFolder(connData, folderPath);
				StringBuilder statusMessage = new StringBuilder("Folder ");
				if (status.IsUnknown)
				{
					statusMessage.Append("could not be checked");
				}
				else if (status.Exists)
				{
					statusMessage.Append("exists and is ");
					if (!status.IsWritable)
					{
						statusMessage.Append("not ");
					}
					statusMessage.Append("writable");
				}
				else
				{
					statusMessage.Append("does not exist");
				}
				Trace.TraceInformation(statusMessage.ToString());
				return status;
			}
			catch (Exception ex)
			{
				Trace.TraceError("CheckRemoteFolder failed: {0}", ex.Message);
				throw;
			}
		}


	}
}
