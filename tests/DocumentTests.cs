/*
 * Tests Refactor's document and licence state, and the ImportLic and ImportExport dialogs, against
 * a fresh temporary folder for each test that DEBTMANAGER_DATA names. Doc builds a finances
 * document with an optional start date, and NewBase builds a Refactor on fresh Settings over that
 * folder. Dispose clears the variable and deletes the folder, together with any licence or export
 * file a test wrote.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace DebtManager.Tests
{
    // The data folder is named by the process-wide DEBTMANAGER_DATA, so these tests share a
    // collection with every other test that sets it.
    [Collection("DataFolder")]
    public class DocumentTests : IDisposable
    {
        private readonly string _dir;

        public DocumentTests()
        {
            // The GUID in "N" form (32 hex digits) keeps each test's folder apart.
            _dir = Path.Combine(Path.GetTempPath(), "dm-doc-" + Guid.NewGuid().ToString("N"));
            // Set before anything reads DataFolder, so the dialogs under test copy and write into
            // this folder.
            Environment.SetEnvironmentVariable("DEBTMANAGER_DATA", _dir);
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("DEBTMANAGER_DATA", null);
            // A recursive delete also removes the .lic and export files the tests created.
            Directory.Delete(_dir, true);
        }

        private static string Doc(string started)
        {
            // When started is null the attribute is left out, and a missing date cannot parse, so
            // Refactor treats such a document as not running.
            return "<finances analysis=\"50\"" + (started == null ? "" : " started=\"" + started + "\"")
                + "><debts><debt id=\"d1\" balance=\"10\"/></debts><expenses/><income/><reserves/><projected><debts/></projected></finances>";
        }

        private Refactor NewBase()
        {
            // Fresh Settings have no Finances, so the constructor builds the empty document dated
            // today.
            return new Refactor(new Settings(), _dir);
        }

        [Fact]
        public void NewDocumentIsAnEmptyRunningEvaluation()
        {
            Refactor b = NewBase();
            // The path starts at the document node, so "./finances" selects the root element.
            Assert.NotNull(b.Node("./finances/projected/debts"));
            Assert.Equal(0, b.Nodes("./finances/debts/debt").Count);
            // The new document started today, which is within the 30 days, and no code is
            // accepted.
            Assert.True(b.CanLoad());
            Assert.False(b.Set);
            Assert.EndsWith("(Evaluation copy)", b.Title);
        }

        [Fact]
        public void LoadRefusesWhatIsNotAFinancesDocument()
        {
            Refactor b = NewBase();
            // Malformed XML fails in LoadXml and "<other/>" has the wrong root, so both return
            // true.
            Assert.True(b.Load("<finances><debts>"));
            Assert.True(b.Load("<other/>"));
            // These refusals leave the expired flag alone, so loading is still allowed and the
            // empty document stays in place.
            Assert.True(b.CanLoad());
            Assert.Equal(0, b.Nodes("./finances/debts/debt").Count);
        }

        [Fact]
        public void LoadRefusesAnExpiredOrUndatedEvaluation()
        {
            Refactor b = NewBase();
            // A start 31 days ago exceeds the 30-day limit, so the load is refused, the flag is
            // set and the old document stays.
            Assert.True(b.Load(Doc(DateTime.Today.AddDays(-31).ToShortDateString())));
            Assert.False(b.CanLoad());
            Assert.Null(b.Node("./finances/debts/debt"));

            Refactor c = NewBase();
            // A document with no start date is refused in the same way as an expired one.
            Assert.True(c.Load(Doc(null)));
            Assert.False(c.CanLoad());

            // A later good load clears the refusal.
            Assert.False(c.Load(Doc(DateTime.Today.ToShortDateString())));
            // The successful load reset the expired flag, so CanLoad is true again.
            Assert.True(c.CanLoad());
        }

        [Fact]
        public void LoadReplacesTheDocumentAndContentsRoundTrips()
        {
            Refactor b = NewBase();
            // Exactly 30 days still counts, because the check is "<= 30".
            Assert.False(b.Load(Doc(DateTime.Today.AddDays(-30).ToShortDateString())));
            Assert.Equal("d1", b.Node("./finances/debts").FirstChild.Attributes["id"].Value);
            Assert.True(b.CanLoad());

            Refactor c = NewBase();
            // Contents keeps the started attribute, so the exported text loads into a second
            // Refactor and reads back identical.
            Assert.False(c.Load(b.Contents));
            Assert.Equal(b.Contents, c.Contents);
        }

        [Fact]
        public void FinancesSurviveANewRefactorOnTheSameSettings()
        {
            Settings settings = new Settings();
            // Both Refactor objects share one Settings object, and the second one finds Finances
            // already set and keeps it.
            Refactor b = new Refactor(settings, _dir);
            b.Load(Doc(DateTime.Today.ToShortDateString()));
            b.AssignLoad("next.debt");

            Refactor c = new Refactor(settings, _dir);
            Assert.NotNull(c.Node("./finances/debts/debt[@id = 'd1']"));
            // AssignLoad only sets the property on the object; nothing is saved here.
            Assert.Equal("next.debt", settings.LoadFile);
        }

        [Fact]
        public void ExistsOnceALicenceFileIsInTheFolder()
        {
            Refactor b = NewBase();
            Assert.False(b.Exists);
            // Any file ending in .lic counts, whatever its name or content.
            File.WriteAllText(Path.Combine(_dir, "x.lic"), "licence");
            Assert.True(b.Exists);
        }

        [Fact]
        public void MachineCodeIsStable()
        {
            string code = NewBase().MachineCode();
            // BitConverter writes uppercase hex, so the pattern accepts only A–F in capitals.
            Assert.Matches("^[0-9A-F]{4}(-[0-9A-F]{4}){3}$", code);
            // The inputs come from the machine and the user, so two calls in one process give the
            // same code.
            Assert.Equal(code, NewBase().MachineCode());
        }

        [Fact]
        public void ImportLicRefusesAUserCode()
        {
            Settings settings = new Settings();
            string before = settings.UserCode;
            // LicenseCheck.Accepts returns false for every code, so this user code cannot be
            // accepted.
            ImportLic dialog = new ImportLic(settings, NewBase().MachineCode());
            bool raised = false;
            dialog.UpdateData += (s, e) => raised = true;
            dialog.LoadData("");
            TestUtil.Field<TextBox>(dialog, "userCode").Text = "1234-5678";
            using (TestUtil.Modals(null))
            {
                TestUtil.Call(dialog, "ok_Click", null, EventArgs.Empty);
            }
            // Nothing is raised and UserCode is unchanged, so a new Refactor on these settings
            // still reports Set as false.
            Assert.False(raised);
            Assert.Equal(before, settings.UserCode);
            Assert.False(new Refactor(settings, _dir).Set);
        }

        [Fact]
        public void ImportLicCopiesALicenceFileIntoTheDataFolder()
        {
            string source = Path.Combine(Path.GetTempPath(), "dm-" + Guid.NewGuid().ToString("N") + ".lic");
            File.WriteAllText(source, "licence");
            try
            {
                // The machine code is empty here; only the file copy is exercised.
                ImportLic dialog = new ImportLic(new Settings(), "");
                string data = null;
                dialog.UpdateData += (s, e) => data = e.Data;
                dialog.LoadData(source);
                TestUtil.Call(dialog, "ok_Click", null, EventArgs.Empty);
                // The raised data is the destination path, made of the data folder and the source
                // file name.
                Assert.Equal(Path.Combine(_dir, Path.GetFileName(source)), data);
                Assert.True(NewBase().Exists);
            }
            finally
            {
                File.Delete(source);
            }
        }

        [Fact]
        public void ImportExportWritesAndReadsTheFile()
        {
            string file = Path.Combine(_dir, "f.exportdebt");
            ImportExport export = new ImportExport();
            // The first argument selects export, which writes the third argument to the file.
            export.LoadData(true, file, "<finances/>");
            TestUtil.Call(export, "ok_Click", null, EventArgs.Empty);
            Assert.Equal("<finances/>", File.ReadAllText(file));

            ImportExport import = new ImportExport();
            string data = null;
            import.UpdateData += (s, e) => data = e.Data;
            import.LoadData(false, file, "");
            TestUtil.Call(import, "ok_Click", null, EventArgs.Empty);
            Assert.Equal("<finances/>", data);

            // A file that cannot be read is reported and nothing is raised.
            data = null;
            ImportExport missing = new ImportExport();
            missing.UpdateData += (s, e) => data = e.Data;
            // The file is not there, so the reading step fails inside ok_Click.
            missing.LoadData(false, Path.Combine(_dir, "none.exportdebt"), "");
            using (TestUtil.Modals(null))
            {
                TestUtil.Call(missing, "ok_Click", null, EventArgs.Empty);
            }
            Assert.Null(data);
        }
    }
}
