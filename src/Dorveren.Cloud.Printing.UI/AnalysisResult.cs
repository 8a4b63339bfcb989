using System;

using Dorveren.Cloud.Printing.UI.Properties;

namespace Dorveren.Cloud.Printing.UI {
	/// <summary>
	/// This class represents the result of analysis of an individual folder
	/// </summary>
	[Serializable]
	public class AnalysisResult {
		/// <summary>
		/// Starts as "analyzing" and incomplete. Every setter except AnalysisComplete also marks
		/// the result complete.
		/// </summary>
		private string message = Resources.TestFolderStatus_analyzing;
		private bool complete = false;
		private bool ok = false;
		private bool unknown = false;
		private bool libraryUnavailable = false;

		/// <summary>
		/// Whether the analysis is complete
		/// </summary>
		public bool AnalysisComplete {
			set { this.complete = value; }
			get { return complete; }
		}

		/// <summary>
		/// Whether the test result is Ok
		/// </summary>
		public bool IsOK {
			set {
				this.ok = value;
				this.complete = true;
			}
			get {
				return ok;
			}
		}

		/// <summary>
		/// Whether the test result is unknown.
		/// </summary>
		public bool IsUnknown {
			set {
				this.unknown = value;
				this.complete = true;
			}
			get {
				return unknown;
			}
		}

		/// <summary>
		/// Indicates if the Ln Connector Service Libraries are unavailable.
		/// Note that technically this is a subset of the IsUnknown condition
		/// </summary>
		public bool LibraryUnavailable {
			set {
				this.libraryUnavailable = value;
				this.complete = true;
			}
			get {
				return libraryUnavailable;
			}
		}

		/// <summary>
		/// Text that describes the result
		/// </summary>
		public string Message {
			set {
				this.message = value;
				this.complete = true;
			}
			get {
				return message;
			}
		}

		/// <summary>
		/// Only an existing, writable folder sets IsOK true. Missing or read-only folders only get
		/// a message and keep IsOK false. LibraryUnavailable always also sets IsUnknown.
		/// </summary>
		public void Update(FolderStatus status) {
			if (status.LibraryUnavailable) {
				// special case: LibraryUnavailable
				this.LibraryUnavailable = true;
				this.IsUnknown = true;
				this.Message = Resources.TestFolderStatus_unknown;
			} else if (status.IsUnknown) {
				this.IsUnknown = true;
				this.Message = Resources.TestFolderStatus_unknown;
			} else if (status.Exists && status.IsWritable) {
				this.IsOK = true;
				this.Message = Resources.TestFolderStatus_OK;
			} else if (!status.Exists) {
				this.Message = Resources.TestFolderStatus_notExist;
			} else { // Exists and !IsWritable
				this.Message = Resources.TestFolderStatus_notWritable;
			}
		}
	}
}
