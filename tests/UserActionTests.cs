/*
 * Plays user actions against a live Form1: dialogs filled and confirmed, keys and double clicks on
 * the debt grid, menu items, import and export, licence loading, printing and the help manual.
 * Afterwards the tests check grids, totals, menu states, window titles and the captions of any
 * modal boxes that opened. Run and Fill work as a pair: Run wraps a private handler in a
 * ModalWatch, and for each modal form the watch finds, Fill sets named controls and queues
 * ok_Click, or closes boxes from other namespaces. Each test gets its own data folder through
 * DEBTMANAGER_DATA and an empty saved LoadFile; Dispose undoes both and deletes the folder.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using F = DebtManager.Tests.Form1Tests;

namespace DebtManager.Tests
{
    // What a user does, through Form1's handlers.
    [Collection("DataFolder")]
    public class UserActionTests : IDisposable
    {
        /// <summary>
        /// The four list grids, in the order Sizes reports them: debts, expenses, income, assets.
        /// </summary>
        static readonly string[] Lists = { "debtList", "expenseList", "incomeList", "assetList" };
        readonly string _folder = Path.Combine(Path.GetTempPath(), "dm-" + Guid.NewGuid());
        readonly Form1 _form;

        public UserActionTests()
        {
            // en-US makes amounts read as $5,000.00 and fixes the format of the date strings the
            // tests build with ToShortDateString.
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            Environment.SetEnvironmentVariable("DEBTMANAGER_DATA", _folder);
            // An empty LoadFile is saved before Form1 is built; StartRefusesAnExpiredLastFile
            // shows that the constructor acts on a file named there.
            LoadFile("");
            _form = new Form1();
        }

        public void Dispose()
        {
            _form.Dispose();
            // Resetting the setting leaves no file named for whatever runs next.
            LoadFile("");
            Environment.SetEnvironmentVariable("DEBTMANAGER_DATA", null);
            // Clears the viewer variable that ManualRunsTheHelpViewerOnTheManual sets.
            Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", null);
            // The delete is recursive, so exported files, the licence and the viewer script go
            // with the folder.
            Directory.Delete(_folder, true);
        }

        static void LoadFile(string file) => new Settings { LoadFile = file }.Save();

        static T Get<T>(Form1 form, string name) => TestUtil.Field<T>(form, name);
        static string Total(Form1 form) => Get<TextBox>(form, "totalDebt").Text;
        /// <summary>
        /// Column 1 holds the name in each of the list grids.
        /// </summary>
        static string[] Names(Form1 form, string grid) => Get<DataGridView>(form, grid).Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[1].Value).ToArray();
        /// <summary>
        /// Rows whose name is null, such as a grid's new-row placeholder, are left out of the
        /// count.
        /// </summary>
        static int[] Sizes(Form1 form) => Lists.Select(g => Names(form, g).Count(name => name != null)).ToArray();
        string[] Payees() => Names(_form, "debtList");
        ToolStripMenuItem Menu(string name) => Get<ToolStripMenuItem>(_form, name + "ToolStripMenuItem");
        bool On(string menu) => Menu(menu).Enabled;
        /// <summary>
        /// Counts debt nodes in the form's _base document, which is the stored finances rather than
        /// the grid.
        /// </summary>
        int Debts() => Get<Refactor>(_form, "_base").Nodes("./finances/debts/debt").Count;
        void Debt(System.Xml.XmlNode node) => F.Enter(_form, "NewDebt_UpdateData", new NewDebtArgs(), node);

        // Fills a dialog (ticks a check box), then presses OK and closes it; closes other boxes (a refusal).
        static Action<Form> Fill(params string[] pairs) => f =>
        {
            // Any form outside the DebtManager namespace, such as a message box, is closed
            // unanswered, which counts as a refusal.
            if (f.GetType().Namespace != "DebtManager") { f.Close(); return; }
            for (int i = 0; i < pairs.Length; i += 2)
                if (TestUtil.Field<Control>(f, pairs[i]) is CheckBox box) box.Checked = true; else TestUtil.Field<Control>(f, pairs[i]).Text = pairs[i + 1];
            // BeginInvoke queues ok_Click and Close on the form's thread, so they run after this
            // tick returns, with the values set above already in place.
            f.BeginInvoke((Action)(() => { TestUtil.Call(f, "ok_Click", null, EventArgs.Empty); f.Close(); }));
        };

        // Runs a handler, modal forms handed to act (null: closed); returns the captions.
        static string[] Run(Form1 form, string handler, Action<Form> act = null, object sender = null, EventArgs e = null)
        {
            // The watch must be running before the handler is called, because the handler blocks
            // in the modal loop until the found form closes. The watch's timer keeps ticking
            // inside that loop.
            using (TestUtil.ModalWatch watch = TestUtil.Modals(act))
            {
                TestUtil.Call(form, handler, sender, e ?? EventArgs.Empty);
                // Captions come in the order the boxes opened, and the array is empty when none
                // opened.
                return watch.Captions.ToArray();
            }
        }

        static string[] Import(Form1 form, string data) => Run(form, "ImportExport_UpdateData", null, null, new IOArgs { Data = data });

        /// <summary>
        /// Selects column 1 of row 0; the key, double-click and remove handlers are then run
        /// against that selection.
        /// </summary>
        void SelectFirstDebt() => Get<DataGridView>(_form, "debtList").CurrentCell = Get<DataGridView>(_form, "debtList")[1, 0];

        // The finances, their evaluation started 40 days ago.
        string Expired() => Get<Refactor>(_form, "_base").Contents.Replace(
            "started=\"" + DateTime.Today.ToShortDateString(), "started=\"" + DateTime.Today.AddDays(-40).ToShortDateString());

        [Fact]
        public void DebtAddedThroughItsDialog()
        {
            // Only one box, captioned Debt, opens. The balance is typed as $5,000.00 and the apr
            // as 7%.
            Assert.Equal(new[] { "Debt" }, Run(_form, "newDebt_Click",
                Fill("type", "Loan", "payee", "Car loan", "balance", "$5,000.00", "minimum", "200", "apr", "7%")));
            Assert.Equal(new[] { "Car loan" }, Payees());
            Assert.Equal("$5,000.00", Total(_form));
            Assert.True(On("updateDebtItem") && On("deleteDebtItem"));
            // Both menus get a drop-down item carrying the payee's name.
            Assert.Equal("Car loan Car loan", Menu("updateDebtItem").DropDownItems[0].Text + " " + Menu("deleteDebtItem").DropDownItems[0].Text);
        }

        [Fact]
        public void DebtUpdatedThroughReturnKeyDoubleClickAndMenu()
        {
            Debt(F.Loan("Car loan", 5000, 200, 7));
            // Opens the edit dialog through open, renames the payee and sets the balance to 4000,
            // then checks that the grid shows only the new name.
            Action<Action, string> edit = (open, payee) =>
            {
                using (TestUtil.Modals(Fill("payee", payee, "balance", "4000")))
                    open();
                Assert.Equal(new[] { payee }, Payees());
            };
            // The debt is selected again before the double click; the menu route at the end is run
            // without reselecting.
            SelectFirstDebt();
            edit(() => TestUtil.Call(_form, "debtList_KeyDown", null, new KeyEventArgs(Keys.Return)), "Auto loan");
            Assert.Equal("$4,000.00", Total(_form));
            SelectFirstDebt();
            edit(() => TestUtil.Call(_form, "debtList_CellDoubleClick", null, new DataGridViewCellEventArgs(1, 0)), "Bank loan");
            edit(() => Menu("updateDebtItem").DropDownItems[0].PerformClick(), "Home loan");
            // Three edits still leave one stored debt, so each one updated the debt in place
            // rather than adding a new one.
            Assert.Equal(1, Debts());
        }

        [Fact]
        public void DebtDeletedThroughDeleteKeyAndMenu()
        {
            Debt(F.Loan("Car loan", 5000, 200, 7));
            Debt(F.Loan("Bank loan", 1000, 50, 5));
            SelectFirstDebt();
            // The Delete key removes the first row, Car loan.
            TestUtil.Call(_form, "debtList_KeyDown", null, new KeyEventArgs(Keys.Delete));
            Assert.Equal(new[] { "Bank loan" }, Payees());

            Menu("deleteDebtItem").DropDownItems[0].PerformClick();
            // Deleting the last debt through the menu empties both the grid and the stored nodes.
            Assert.Equal(new[] { 0, 0 }, new[] { Sizes(_form)[0], Debts() });
            Assert.Equal("$0.00", Total(_form));
            // With no debts left, both drop-down menus are disabled.
            Assert.False(On("updateDebtItem") || On("deleteDebtItem"));
        }

        [Fact]
        public void CardWithAChargedExpenseIsNotDeleted()
        {
            Debt(F.Card("Macy's", 1500, 60, 18));
            F.Enter(_form, "NewExpense_UpdateData", new NewExpenseArgs(), F.ExpenseOn("Groceries", 300, "Macy's"));
            SelectFirstDebt();
            // Removing a card that an expense is charged to shows the error box and keeps the card
            // both in the grid and in storage.
            Assert.Equal(new[] { "Delete credit card error" }, Run(_form, "removeDebt_Click"));
            Assert.Equal(new[] { "Macy's" }, Payees());
            Assert.Equal(1, Debts());
        }

        [Fact]
        public void ExpenseChargedToCardRaisesItsPayment()
        {
            Debt(F.Card("Visa", 15000, 300, 18));
            F.Enter(_form, "NewIncome_UpdateData", new NewCreditArgs(), F.Income("Salary", 1000));
            Func<object> payment = () => Get<DataGridView>(_form, "debtPayment").Rows[0].Cells[2].Value;
            // Before the expense, the payment is the minimum 300 plus half of the 700 left from
            // the 1000 income: $650.00.
            Assert.Equal("$650.00", payment());
            // creditCard is a check box, so the empty value still ticks it.
            Run(_form, "newExpense_Click", Fill("name", "Groceries", "amount", "$300.00", "creditCard", "", "ccName", "Visa"));
            Assert.Equal(new[] { "Groceries" }, Names(_form, "expenseList"));
            // Minimum 300 + the 300 charged + half the 400 left (uncharged: $500.00).
            Assert.Equal("$800.00", payment());
        }

        [Fact]
        public void ExportedFileImportsIntoAFreshWindow()
        {
            // These finances import below as two debts, two expenses, one income and two assets,
            // with debts totalling $6,500.00.
            F.EnterFinances(_form, "Visa");
            string file = Path.Combine(_folder, "out.exportdebt");
            // The handler gets a SaveFileDialog as its sender, and the file lands at that dialog's
            // path. Fill() with no pairs confirms any DebtManager dialog and closes any other box.
            Run(_form, "ExportFile_FileOk", Fill(), new SaveFileDialog { FileName = file }, new System.ComponentModel.CancelEventArgs());
            // The written file is the stored document's text, unchanged.
            Assert.Equal(Get<Refactor>(_form, "_base").Contents, File.ReadAllText(file));
            using (Form1 fresh = new Form1())
            {
                // A fresh form imports the file without any box opening and ends up with the same
                // lists and total.
                Assert.Empty(Import(fresh, File.ReadAllText(file)));
                Assert.Equal(new[] { 2, 2, 1, 2 }, Sizes(fresh));
                Assert.Equal("$6,500.00", Total(fresh));
                Assert.EndsWith("[Imported Project]", fresh.Text);
            }
        }

        [Fact]
        public void ImportRefusesNonFinancesAndExpiredFiles()
        {
            // Text that isn't a finances document is refused with a Load Error box.
            Assert.Equal(new[] { "Load Error" }, Import(_form, "<other/>"));
            F.EnterFinances(_form, "Visa");
            using (Form1 fresh = new Form1())
            {
                // Expired() moves the started date back 40 days. Importing that into a fresh form
                // shows an Expiration notice and loads nothing.
                Assert.Equal(new[] { "Expiration notice" }, Import(fresh, Expired()));
                Assert.Equal(new[] { 0, 0, 0, 0 }, Sizes(fresh));
                Assert.Equal("$0.00", Total(fresh));
            }
        }

        [Fact]
        public void StartRefusesAnExpiredLastFile()
        {
            F.EnterFinances(_form, "Visa");
            string file = Path.Combine(_folder, "old.debts");
            File.WriteAllText(file, Expired());
            LoadFile(file);
            // The watch starts before the form, because the box opens while the Form1 constructor
            // loads the file named in the settings.
            using (TestUtil.ModalWatch watch = TestUtil.Modals(null))
            using (Form1 started = new Form1())
            {
                Assert.Equal(new[] { "Expiration notice" }, watch.Captions);
                // After the refusal, the title falls back to New Finances.
                Assert.EndsWith(" - [New Finances]", started.Text);
                Assert.Equal(new[] { 0, 0, 0, 0 }, Sizes(started));
            }
        }

        [Fact]
        public void LicenceFileSwitchesMenusAndKeepsFinances()
        {
            F.EnterFinances(_form, "Visa");
            // Before loading a licence: machine code and licence loading are on, and user code is
            // off.
            Assert.True(On("getMachineCode") && On("loadLicense") && !On("applyUserCode"));
            File.WriteAllText(Path.Combine(_folder, "user.lic"), "licence");
            // The handler is called directly with the path of the licence file written just above.
            TestUtil.Call(_form, "ImportLic_UpdateData", null, new IOArgs { Data = Path.Combine(_folder, "user.lic") });
            Assert.False(On("getMachineCode") || On("loadLicense"));
            Assert.True(On("applyUserCode"));
            // Loading the licence leaves the stored debts and every list as they were.
            Assert.Equal(2, Debts());
            Assert.Equal(new[] { 2, 2, 1, 2 }, Sizes(_form));
        }

        // Prints the report through the print handlers, set up as printPreviewToolStripMenuItem_Click
        // and SetupPrinting do, less the dialog; returns the previewed pages.
        PreviewPageInfo[] Preview()
        {
            // Uses the same 40-unit margins as the report tests expect on page 3.
            PrintDocument doc = new PrintDocument();
            doc.DefaultPageSettings.Margins = new Margins(40, 40, 40, 40);
            // The handlers are private, so each event is forwarded to them by reflection.
            doc.BeginPrint += (s, e) => TestUtil.Call(_form, "_printDocument_BeginPrint", s, e);
            doc.PrintPage += (s, e) => TestUtil.Call(_form, "_printDocument_PrintPage", s, e);
            DataGridViewPrinter printer = new DataGridViewPrinter(doc, false, false);
            const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;
            // The form's printing fields are replaced so that its handlers draw through this
            // document and printer.
            typeof(Form1).GetField("_printDocument", Private).SetValue(_form, doc);
            typeof(Form1).GetField("_dgvPrinter", Private).SetValue(_form, printer);
            // PreviewPrintController renders each page to an image instead of a printer, and
            // GetPreviewPageInfo hands those images back.
            PreviewPrintController preview = new PreviewPrintController();
            doc.PrintController = preview;
            doc.Print();
            return preview.GetPreviewPageInfo();
        }

        [Fact]
        public void PrintHandlersDrawTheThreeReportPages()
        {
            F.EnterFinances(_form, "Visa");
            // These finances give exactly three report pages.
            Assert.Equal(3, Preview().Length);
            // Page 3 drew the four lists' headers and rows.
            Assert.True(Get<DataGridViewPrinter>(_form, "_dgvPrinter").CurrentYPos >= 40 + Lists.Select(g => Get<DataGridView>(_form, g)).Sum(g => g.ColumnHeadersHeight + g.Rows.Count * g.RowTemplate.Height));
        }

        [Fact]
        public void ContinuedAnalysisPagesGoOnWithTheErrorMonthsAlone()
        {
            // Rent of 1100 against 1000 of income, plus a small asset, gives the projection months
            // flagged as errors.
            Debt(F.Loan("Car loan", 5000, 200, 12));
            F.Enter(_form, "NewIncome_UpdateData", new NewCreditArgs(), F.Income("Salary", 1000));
            F.Enter(_form, "NewExpense_UpdateData", new NewExpenseArgs(), F.ExpenseOn("Rent", 1100, ""));
            F.Enter(_form, "NewAsset_UpdateData", new NewAssetArgs(), F.Asset("Bank", 500, 1));
            // Selecting the analysis tab, index 2, builds the credit chart.
            TestUtil.Call(_form, "tabs_Selecting", null, new TabControlCancelEventArgs(Get<TabPage>(_form, "analysisTab"), 2, false, TabControlAction.Selecting));
            ZedGraph.CurveList bars = Get<ZedGraph.ZedGraphControl>(_form, "creditChart").GraphPane.CurveList;
            // The chart's last two curves are the error and warning bars.
            Assert.Equal(new[] { "Error months", "Warning months" }, bars.Skip(bars.Count - 2).Select(c => c.Label.Text));

            PreviewPageInfo[] pages = Preview();
            // The error months spill over into continued pages beyond the usual three.
            Assert.True(pages.Length > 3);
            // Each continued page between the analysis page and the lists holds one section, the
            // error months, under one blue rule.
            foreach (PreviewPageInfo page in pages.Skip(2).Take(pages.Length - 3))
            {
                Bitmap image = (Bitmap)page.Image;
                // Counts the rows whose middle pixel is SteelBlue. Exactly one such row means one
                // rule, and so one section on the page.
                Assert.Equal(1, Enumerable.Range(0, image.Height).Count(y => image.GetPixel(image.Width / 2, y).ToArgb() == Color.SteelBlue.ToArgb()));
            }
        }

        [Fact]
        public void PrintMenuSendsTheReportToThePrinter()
        {
            F.EnterFinances(_form, "Visa");
            // The print dialog is answered OK by setting its DialogResult rather than being
            // closed.
            Run(_form, "printToolStripMenuItem_Click", f => f.DialogResult = DialogResult.OK);
            // After the three report pages, _currentPage ends at 3.
            Assert.Equal(3, Get<int>(_form, "_currentPage"));
        }

        [Fact]
        public void ManualRunsTheHelpViewerOnTheManual()
        {
            string script = Path.Combine(_folder, "viewer"), args = script + ".args";
            // The script writes each argument on its own line to a temporary file and then renames
            // it. The args file therefore appears only once it is complete, and the poll below
            // never reads it half-written.
            File.WriteAllText(script, "#!/bin/sh\nprintf '%s\\n' \"$@\" >" + args + "~; mv " + args + "~ " + args + "\n");
            // The script has to be executable to be started directly.
            Process.Start("chmod", "+x " + script).WaitForExit();
            // The manual handler is expected to start the viewer named in this variable, which
            // here is the script.
            Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", script);
            Assert.Empty(Run(_form, "manualToolStripMenuItem_Click"));
            // The viewer runs outside the test's own process, so the test waits up to five seconds
            // for its output.
            SpinWait.SpinUntil(() => File.Exists(args), 5000);
            // Exactly one argument is expected: the manual's path, equal to the help provider's
            // namespace.
            string arg = File.ReadAllLines(args).Single();
            Assert.Equal(Get<HelpProvider>(_form, "helpProvider1").HelpNamespace, arg);
            Assert.EndsWith("/manual.htm", arg);
            // StartupPath is the test host's folder here: the manual ships beside DebtManager.exe.
            Assert.True(File.Exists(new Uri(typeof(Form1).Assembly.CodeBase).LocalPath.Replace("DebtManager.exe", "manual.htm")));
        }
    }
}
