using System;

namespace Dorveren.Cloud.Printing.UI {
	/// <summary>
	/// This class encloses the result of analysis of a transfer folder set
	/// </summary>
	[Serializable]
	public class CompoundResult {

		public AnalysisResult SourceResult { get; private set; }
		public AnalysisResult TargetResult { get; private set; }
		public AnalysisResult ArchiveResult { get; private set; }

		/// <summary>
		/// True if any of the three folder checks found the libraries unavailable.
		/// </summary>
		public bool LibraryUnavailable {
			get {
				return SourceResult.LibraryUnavailable
					|| TargetResult.LibraryUnavailable
					|| ArchiveResult.LibraryUnavailable;
			}
		}

		/// <summary>
		/// All three results always exist, so callers index them without null checks.
		/// </summary>
		public CompoundResult() {
			SourceResult = new AnalysisResult();
			TargetResult = new AnalysisResult();
			ArchiveResult = new AnalysisResult();
		}
	}
}
