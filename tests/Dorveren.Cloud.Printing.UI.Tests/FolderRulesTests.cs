/*
 * Checks the folder rules: TestFoldersHelper's tests for LN and local paths, how validation picks
 * its messages by transfer direction, how AnalysisResult turns a FolderStatus into a result, and
 * that the add folder dialogs accept only unused names. Validation is run at once, with a new
 * BackgroundWorker that reports progress.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Dorveren.Cloud.Printing.UI.Properties;
using Xunit;

namespace Dorveren.Cloud.Printing.UI.Tests
{
    public class FolderRulesTests
    {
        [Fact]
        public void PathRules()
        {
            // LN paths may use both slash and backslash.
            Assert.True(TestFoldersHelper.IsValidLnPath(@"a/b\c"));
            // Rejected: empty, leading slash, empty segment, trailing slash, leading space, a ".."
            // segment, a colon and a question mark.
            foreach (string bad in new[] { "", "/a", "a//b", "a/", " a", "a/../b", "a/b:c", "a?" })
            {
                Assert.False(TestFoldersHelper.IsValidLnPath(bad), bad);
            }
            string local = Path.Combine(Path.GetTempPath(), "x");
            // A local path must be rooted; a rooted path that holds ".." and null are both
            // rejected.
            Assert.True(TestFoldersHelper.IsValidLocalPath(local));
            Assert.False(TestFoldersHelper.IsValidLocalPath("x"));
            Assert.False(TestFoldersHelper.IsValidLocalPath(Path.Combine(local, "..", "y")));
            Assert.False(TestFoldersHelper.IsValidLocalPath(null));
            // ".." counts only as a whole segment next to a separator of either kind; "a..b" and a
            // bare ".." do not.
            Assert.True(TestFoldersHelper.ContainsIllegalSegments("../x") && TestFoldersHelper.ContainsIllegalSegments(@"a\..\b")
                && TestFoldersHelper.ContainsIllegalSegments("a/.."));
            Assert.False(TestFoldersHelper.ContainsIllegalSegments("a..b") || TestFoldersHelper.ContainsIllegalSegments(".."));
        }

        static CompoundResult Validate(TestFoldersHelper helper)
        {
            // ReportProgress throws InvalidOperationException unless WorkerReportsProgress is set.
            return helper.ValidateFolders(new BackgroundWorker { WorkerReportsProgress = true });
        }

        static void AssertResult(AnalysisResult result, bool ok, string message)
        {
            Assert.Equal(ok, result.IsOK);
            Assert.Equal(message, result.Message);
        }

        [Fact]
        public void ValidationMessagesFollowTheDirection()
        {
            // download: source and archive in LN, target local
            var r = Validate(TestFoldersHelper.getHelperForDownload("", "../out", "", null, false));
            AssertResult(r.SourceResult, false, Resources.TestFolderStatus_notSpecified);
            AssertResult(r.TargetResult, false, Resources.TestFolderStatus_illegalPath);
            AssertResult(r.ArchiveResult, true, Resources.TestFolderStatus_notUsed);

            // A relative target is not a valid local path, and "/arc" is not a valid LN archive
            // once the archive is in use.
            r = Validate(TestFoldersHelper.getHelperForDownload("", "out", "/arc", null, true));
            AssertResult(r.TargetResult, false, Resources.TestFolderStatus_invalidLocalPath);
            AssertResult(r.ArchiveResult, false, Resources.TestFolderStatus_invalidLnPath);
            // no source at all: the archive is still checked
            r = Validate(TestFoldersHelper.getHelperForDownload(null, "out", "/arc", null, true));
            AssertResult(r.SourceResult, false, Resources.TestFolderStatus_notSpecified);
            AssertResult(r.ArchiveResult, false, Resources.TestFolderStatus_invalidLnPath);

            // upload: source and archive local, target in LN
            r = Validate(TestFoldersHelper.getHelperForUpload("data", "/in", @"data\", null, true));
            AssertResult(r.SourceResult, false, Resources.TestFolderStatus_invalidLocalPath);
            AssertResult(r.TargetResult, false, Resources.TestFolderStatus_invalidLnPath);
            AssertResult(r.ArchiveResult, false, Resources.TestFolderStatus_wrongArchive);
        }

        [Fact]
        public void AnalysisResultUpdate()
        {
            // Unavailable library or unknown status gives the unknown message even when the folder
            // exists and is writable; otherwise a missing folder gives not exist before
            // writability is checked.
            var cases = new[]
            {
                new { s = new FolderStatus { LibraryUnavailable = true }, ok = false, unknown = true, message = Resources.TestFolderStatus_unknown },
                new { s = new FolderStatus { IsUnknown = true, Exists = true, IsWritable = true }, ok = false, unknown = true, message = Resources.TestFolderStatus_unknown },
                new { s = new FolderStatus { Exists = true, IsWritable = true }, ok = true, unknown = false, message = Resources.TestFolderStatus_OK },
                new { s = new FolderStatus { IsWritable = true }, ok = false, unknown = false, message = Resources.TestFolderStatus_notExist },
                new { s = new FolderStatus { Exists = true }, ok = false, unknown = false, message = Resources.TestFolderStatus_notWritable },
            };
            foreach (var c in cases)
            {
                var result = new AnalysisResult();
                // AnalysisComplete is false until Update has run.
                Assert.False(result.AnalysisComplete);
                result.Update(c.s);
                Assert.True(result.AnalysisComplete);
                Assert.Equal(new object[] { c.ok, c.unknown, c.s.LibraryUnavailable, c.message },
                    new object[] { result.IsOK, result.IsUnknown, result.LibraryUnavailable, result.Message });
            }
        }

        [Fact]
        public void FolderDialogsAcceptOnlyANewName()
        {
            // "a" is the only name already in use.
            var names = new List<string> { "a" };
            foreach (AddTransferFolderDialog dialog in new AddTransferFolderDialog[] { new AddDownloadFolderDialog(names), new AddUploadFolderDialog(names) })
            {
                var ok = (Button)dialog.AcceptButton;
                Assert.False(ok.Enabled);
                // The check is case-sensitive, so "A" is accepted; an empty name is rejected.
                foreach (var c in new[] { new { text = "b", ok = true }, new { text = "a", ok = false }, new { text = "A", ok = true }, new { text = "", ok = false } })
                {
                    dialog.nameTextBox.Text = c.text;
                    Assert.Equal(c.ok, ok.Enabled);
                }
                dialog.Dispose();
            }
        }
    }
}
