using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Dorveren.Cloud.Printing.UI.Properties;

namespace Dorveren.Cloud.Printing.UI {
	/// <summary>
	/// A helper class providing methods for testing
	/// the folders specified for file transfers.
	/// </summary>
	public class TestFoldersHelper {

		/// <summary>
		/// IsValidLnPath splits on both forward and back slashes, so "a/b" and "a\b" give the same
		/// segments.
		/// </summary>
		private static char[] FOLDER_SEPARATORS = new char[] { '/', '\\' };
		/// <summary>
		/// Any Ln path segment holding one of these fails. ':' is included, so a drive prefix such
		/// as "C:" fails the Ln path check.
		/// </summary>
		private static char[] ILLEGAL_CHARS = new char[] { '"', '<', '>', '|', ':', '?' };

		private bool isUpload;
		private string sourceFolder;
		private string targetFolder;
		private string archiveFolder;
		private LNConnectionData connectionData;
		private CompoundResult results;
		private bool needArchive;

		/// <summary>
		/// Direction is fixed by the two factory methods. With isUpload true, source and archive
		/// are local paths and target is an Ln path; with false it is the other way round.
		/// </summary>
		private TestFoldersHelper(bool isUpload, string source,
				string target, string archive,
				LNConnectionData connData,
				bool needArchive) {

			this.isUpload = isUpload;

			this.sourceFolder = source;
			this.targetFolder = target;
			this.archiveFolder = archive;

			this.connectionData = connData;
			this.results = new CompoundResult();

			this.needArchive = needArchive;
		}

		/// <summary>
		/// Obtain a helper instance for download folders
		/// </summary>
		public static TestFoldersHelper getHelperForDownload(
				string source, string target, string archive,
				LNConnectionData connData,
				bool needArchive
				) {

			TestFoldersHelper helper = new TestFoldersHelper(false,
					source, target, archive, connData, needArchive);

			return helper;
		}

		/// <summary>
		/// Obtain a helper instance for upload folders
		/// </summary>
		public static TestFoldersHelper getHelperForUpload(
				string source, string target, string archive,
				LNConnectionData connData,
				bool needArchive
				) {

			TestFoldersHelper helper = new TestFoldersHelper(true,
					source, target, archive, connData, needArchive);

			return helper;
		}

		/// <summary>
		/// Show a dialog for testing folders
		/// </summary>
		internal void ShowTestFoldersDialog() {
			TestFoldersDialog dialog = new TestFoldersDialog(this);
			try {
				dialog.ShowDialog();
			} catch (Exception ex) {
				Trace.TraceError("Unexpected exception during 'Test Folders': {0}", ex.Message);
			}
			// The catch only traces the message, so Dispose still runs after a failed dialog.
			dialog.Dispose();
		}

		/// <summary>
		/// Validates the paths for source, target and archive folders
		/// and then checks if these folders exist and are writable.
		/// This method does extensive grammatical checks for folder paths
		/// before calling the agent to perform the folder existence and
		/// accessibility checkes.
		/// </summary>
		internal CompoundResult ValidateFolders(BackgroundWorker worker) {
			// STEP ONE: VALIDATE THE PATHS TO TEST FOLDERS

			// validate source folder
			if (string.IsNullOrEmpty(sourceFolder)) {
				// Setting IsOK or Message marks the result complete, so a folder that fails here
				// is skipped in step two and keeps this message.
				results.SourceResult.IsOK = false;
				results.SourceResult.Message = Resources.TestFolderStatus_notSpecified;
			} else if (ContainsIllegalSegments(sourceFolder)) {
				results.SourceResult.IsOK = false;
				results.SourceResult.Message = Resources.TestFolderStatus_illegalPath;
			} else if (isUpload && !IsValidLocalPath(sourceFolder)) {
				results.SourceResult.IsOK = false;
				results.SourceResult.Message = Resources.TestFolderStatus_invalidLocalPath;
			} else if (!isUpload && !IsValidLnPath(sourceFolder)) {
				results.SourceResult.IsOK = false;
				results.SourceResult.Message = Resources.TestFolderStatus_invalidLnPath;
			}
			// validate target folder
			if (string.IsNullOrEmpty(targetFolder)) {
				results.TargetResult.IsOK = false;
				results.TargetResult.Message = Resources.TestFolderStatus_notSpecified;
			} else if (ContainsIllegalSegments(targetFolder)) {
				results.TargetResult.IsOK = false;
				results.TargetResult.Message = Resources.TestFolderStatus_illegalPath;
			} else if (isUpload && !IsValidLnPath(targetFolder)) {
				results.TargetResult.IsOK = false;
				results.TargetResult.Message = Resources.TestFolderStatus_invalidLnPath;
			} else if (!isUpload && !IsValidLocalPath(targetFolder)) {
				results.TargetResult.IsOK = false;
				results.TargetResult.Message = Resources.TestFolderStatus_invalidLocalPath;
			}
			// validate archive folder
			if (string.IsNullOrEmpty(archiveFolder)) {
				if (needArchive) {
					results.ArchiveResult.IsOK = false;
					results.ArchiveResult.Message = Resources.TestFolderStatus_notSpecified;
				} else {
					results.ArchiveResult.IsOK = true;
					results.ArchiveResult.Message = Resources.TestFolderStatus_notUsed;
				}
			} else if (ContainsIllegalSegments(archiveFolder)) {
				results.ArchiveResult.IsOK = false;
				results.ArchiveResult.Message = Resources.TestFolderStatus_illegalPath;
			} else if (archiveFolder.TrimEnd('\\').Equals((sourceFolder ?? string.Empty).TrimEnd('\\'), StringComparison.OrdinalIgnoreCase)) {
				results.ArchiveResult.IsOK = false;
				results.ArchiveResult.Message = Resources.TestFolderStatus_wrongArchive;
			} else if (isUpload && !IsValidLocalPath(archiveFolder)) {
				results.ArchiveResult.IsOK = false;
				results.ArchiveResult.Message = Resources.TestFolderStatus_invalidLocalPath;
			} else if (!isUpload && !IsValidLnPath(archiveFolder)) {
				results.ArchiveResult.IsOK = false;
				results.ArchiveResult.Message = Resources.TestFolderStatus_invalidLnPath;
			}
			// update the dialog
			worker.ReportProgress(10, results);

			// STEP TWO: VALIDATE THE EXISTANCE AND ACCESSIBILITY OF FOLDERS

			QueryClient agent = new QueryClient();
			// Only folders whose result is still incomplete are sent to the agent. Progress moves
			// 10, 40, 70, 100 whatever is skipped.
			try {
				if (isUpload) {
					// test source folder
					if (!results.SourceResult.AnalysisComplete) {
						try {
							FolderStatus status = agent.CheckFolder(sourceFolder);
							results.SourceResult.Update(status);
						} catch (Exception ex) {
							// A failed call leaves IsOK false; setting Message marks the folder
							// complete.
							results.SourceResult.Message = Resources.TestFileShare_unavailable;
						}
					}
					// update the dialog
					worker.ReportProgress(40, results);
					// test archive folder
					if (!results.ArchiveResult.AnalysisComplete) {
						try {
							FolderStatus status = agent.CheckFolder(archiveFolder);
							results.ArchiveResult.Update(status);
						} catch (Exception ex) {
							results.ArchiveResult.Message = Resources.TestFileShare_unavailable;
						}
					}
					// update the dialog
					worker.ReportProgress(70, results);
					// test target folder
					if (!results.TargetResult.AnalysisComplete) {
						try {
							FolderStatus status = agent.CheckRemoteFolder(connectionData, targetFolder);
							results.TargetResult.Update(status);
						} catch (Exception ex) {
							results.TargetResult.Message = Resources.TestFileShare_unavailable;
						}
					}
					// update the dialog
					worker.ReportProgress(100, results);
				} else {
					// test target folder
					if (!results.TargetResult.AnalysisComplete) {
						try {
							FolderStatus status = agent.CheckFolder(targetFolder);
							results.TargetResult.Update(status);
						} catch (Exception ex) {
							results.TargetResult.Message = Resources.TestFileShare_unavailable;
						}
					}
					// update the dialog
					worker.ReportProgress(40, results);
					// test source folder
					if (!results.SourceResult.AnalysisComplete) {
						try {
							FolderStatus status = agent.CheckRemoteFolder(connectionData, sourceFolder);
							results.SourceResult.Update(status);
							// Source and archive are both Ln folders here. Copying the status
							// completes the archive result, so the archive check below makes no
							// remote call.
							if (results.SourceResult.LibraryUnavailable) {
								// also update the Archive folder result
								results.ArchiveResult.Update(status);
							}
						} catch (Exception ex) {
							results.SourceResult.Message = Resources.TestFileShare_unavailable;
						}
					}
					// update the dialog
					worker.ReportProgress(70, results);
					// test archive folder
					if (!results.ArchiveResult.AnalysisComplete) {
						try {
							FolderStatus status = agent.CheckRemoteFolder(connectionData, archiveFolder);
							results.ArchiveResult.Update(status);
						} catch (Exception ex) {
							results.ArchiveResult.Message = Resources.TestFileShare_unavailable;
						}
					}
					// update the dialog
					worker.ReportProgress(100, results);
				}
			} finally {
				// Runs even if ReportProgress throws, since the checks catch only their own calls.
				// Closing a channel that a failed call has faulted throws; the results still count.
				if (agent != null) { try { ((IDisposable)agent).Dispose(); } catch (Exception) { } }
			}

			return results;
		}

		internal static bool ContainsIllegalSegments(string folderPath) {
			// Matches ".." only as a whole segment at the start, middle or end: "../x", "a\..\b",
			// "a/..". "a..b" does not match, and neither does a bare ".." with no separator;
			// IsValidLnPath rejects that separately.
			string patternParent = @"^\.\.[/\\].*$|^.*[/\\]\.\.[/\\].*$|^.*[/\\]\.\.$";
			return Regex.IsMatch(folderPath, patternParent);
		}

		public static bool IsValidLnPath(string path) {
			if (string.IsNullOrEmpty(path)) { return false; }

			// Leading or trailing whitespace makes the path invalid rather than being trimmed.
			if (path.Trim() != path) { return false; }
			string[] segments = path.Split(FOLDER_SEPARATORS);

			// An empty first segment means the path starts with a separator, e.g. "/a" or
			// "\\server\x".
			if (segments.Length == 0 || segments[0].Length == 0) { return false; }
			for (int i = 0; i < segments.Length; i++) {
				string seg = segments[i];
				// Blank segments from doubled or trailing separators fail, e.g. "a//b" or "a/".
				if (seg.Trim().Length == 0 || seg.Equals("..")
					|| seg.IndexOfAny(ILLEGAL_CHARS) >= 0) {
					return false;
				}
			}
			return true;
		}

		public static bool IsValidLocalPath(string path) {
			try {
				// Valid only if GetFullPath returns the same text apart from case, so the path
				// must be absolute and already normalised. "C:\Data" passes, while "Data",
				// "C:\Data\..\x" and "C:/Data" fail. Null or empty input throws and yields false.
				string normal = Path.GetFullPath(path);

				return normal.Equals(path, StringComparison.InvariantCultureIgnoreCase);
			} catch {
			}
			return false;
		}

	}
}
