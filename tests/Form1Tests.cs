/*
 * Builds a real Form1 over a temporary data folder and drives it through its private handlers with
 * TestUtil. The tests check the summary, analysis and ratio tabs, the comfort sliders, Save As,
 * and closing. The constructor saves an empty LoadFile before building the form, so each test
 * starts on new finances. The static builders make the nodes that the entry dialogs would raise,
 * with due dates relative to today, and EnterFinances passes them to the form's UpdateData
 * handlers. Tests that open modal windows wrap the call in TestUtil.Modals, with a callback that
 * answers the window or with none.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Xunit;
using ZedGraph;
using Label = System.Windows.Forms.Label;

namespace DebtManager.Tests
{
    /// <summary>
    /// What the main window does, through Form1's own handlers as its controls call them.
    /// </summary>
    [Collection("DataFolder")]
    public class Form1Tests : IDisposable
    {
        private readonly string _folder;
        private Form1 _form;

        public Form1Tests()
        {
            // en-US makes the expected texts such as "$6,500.00" and short dates hold on any
            // machine.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            _folder = Path.Combine(Path.GetTempPath(), "dm-" + Guid.NewGuid());
            Directory.CreateDirectory(_folder);
            // Set before Form1 is built, so the form's Refactor reads and writes this folder.
            Environment.SetEnvironmentVariable("DEBTMANAGER_DATA", _folder);
            Settings settings = new Settings();
            // Saving the empty LoadFile persists it, so the Form1 built next does not reopen a
            // file saved by an earlier test.
            settings.LoadFile = "";
            settings.Save();
            _form = new Form1();
        }

        public void Dispose()
        {
            _form.Dispose();
            Environment.SetEnvironmentVariable("DEBTMANAGER_DATA", null);
        }

        internal static XmlNode Xml(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            // Returns the root element, which belongs to its own document; the form's handlers
            // must import it.
            return doc.DocumentElement;
        }

        private static string Date(int days)
        {
            return DateTime.Today.AddDays(days).ToShortDateString();
        }

        internal static XmlNode Loan(string payee, float balance, float min, float apr)
        {
            // Numbers are formatted in the current culture, so 5000 becomes "5000" and 0.5f
            // becomes "0.5"; the loan falls due 10 days from today.
            return Xml(string.Format("<debt id='' type='Loan' balance='{1}' min='{2}' apr='{3}' dueDate='{4}' adjustsDate='' adjustedAPR='' limit=''><payee>{0}</payee></debt>",
                payee, balance, min, apr, Date(10)));
        }

        internal static XmlNode Card(string payee, float balance, float min, float apr)
        {
            // The card's own balance is empty and its whole balance sits in one Purchases item at
            // the card's APR, with a $5,000 limit.
            return Xml(string.Format("<debt id='' type='Credit card' balance='' min='{2}' apr='{3}' dueDate='{4}' adjustsDate='' adjustedAPR='' limit='5000'><payee>{0}</payee>" +
                "<items><item type='Purchases' balance='{1}' apr='{3}' expirationDate='' adjustedAPR=''/></items></debt>", payee, balance, min, apr, Date(12)));
        }

        internal static XmlNode Income(string source, float amount)
        {
            return Xml(string.Format("<income id='' amount='{1}' interval='Monthly' dateSource='{2}'><source>{0}</source></income>", source, amount, Date(1)));
        }

        internal static XmlNode ExpenseOn(string name, float amount, string card)
        {
            // An empty card name writes creditCard='False' and an empty ccName.
            return Xml(string.Format("<expense id='' amount='{1}' interval='Monthly' dueMonth='{3}' type='Other' creditCard='{2}'><name>{0}</name><ccName>{4}</ccName></expense>",
                name, amount, card.Length > 0 ? "True" : "False", Date(5), card));
        }

        internal static XmlNode Asset(string account, float balance, float apr)
        {
            return Xml(string.Format("<asset id='' balance='{1}' apr='{2}'><account>{0}</account></asset>", account, balance, apr));
        }

        /// <summary>
        /// Takes NewDebtArgs yet receives NewCreditArgs, NewExpenseArgs and NewAssetArgs, so those
        /// types pass where NewDebtArgs is expected.
        /// </summary>
        internal static void Enter(Form1 form, string handler, NewDebtArgs args, XmlNode node)
        {
            args.Data = node;
            TestUtil.Call(form, handler, form, args);
        }

        /// <summary>
        /// Two debts (one a card with an expense charged to it), income, expenses and two savings
        /// accounts, entered as the dialogs hand them to the form.
        /// </summary>
        internal static void EnterFinances(Form1 form, string card)
        {
            // These give a debt of 5000 + 1500 = 6500, assets of 100 + 500 = 600 and a monthly
            // income of 4000, which the summary test expects.
            Enter(form, "NewDebt_UpdateData", new NewDebtArgs(), Loan("Car loan", 5000, 200, 7));
            Enter(form, "NewDebt_UpdateData", new NewDebtArgs(), Card(card, 1500, 60, 18));
            Enter(form, "NewIncome_UpdateData", new NewCreditArgs(), Income("Salary", 4000));
            Enter(form, "NewExpense_UpdateData", new NewExpenseArgs(), ExpenseOn("Rent", 1200, ""));
            Enter(form, "NewExpense_UpdateData", new NewExpenseArgs(), ExpenseOn("Groceries", 300, card));
            Enter(form, "NewAsset_UpdateData", new NewAssetArgs(), Asset("Checking", 100, 0.5f));
            Enter(form, "NewAsset_UpdateData", new NewAssetArgs(), Asset("Savings", 500, 2));
        }

        private T Get<T>(string name)
        {
            return TestUtil.Field<T>(_form, name);
        }

        private string[] Column(string grid, int column)
        {
            // Each cell value is cast to string, so the column must hold text.
            return Get<DataGridView>(grid).Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[column].Value).ToArray();
        }

        [Fact]
        public void StartsOnNewFinancesWithTheFourTabs()
        {
            // The title is Refactor.Title plus the file part, and it is an evaluation copy because
            // no user code is accepted.
            Assert.Equal("Debt Manager (Evaluation copy) - [New Finances]", _form.Text);
            Assert.Equal(new[] { "summaryTab", "debtTab", "analysisTab", "ratioTab" },
                Get<TabControl>("tabs").TabPages.Cast<TabPage>().Select(p => p.Name).ToArray());
            // Comes from analysis="50" in the new document.
            Assert.Equal(50, Get<TrackBar>("comfortLevel").Value);
        }

        [Fact]
        public void SummaryShowsTotalsPlanSavingsAndGrade()
        {
            EnterFinances(_form, "Visa");
            // $5,000 of loan plus $1,500 on the card.
            Assert.Equal("$6,500.00", Get<TextBox>("totalDebt").Text);
            Assert.Equal("$600.00", Get<TextBox>("assetTotal").Text);
            Assert.Equal("$4,000.00", Get<TextBox>("monthlyIncome").Text);
            Assert.Equal("Optimum allocation solutions are available.  Please view results below.", Get<Label>("allocationResults").Text);
            Assert.Equal(new[] { "Car loan", "Visa" }, Column("debtPayment", 0).OrderBy(x => x).ToArray());
            Assert.Equal(new[] { "Checking", "Savings" }, Column("results", 0).OrderBy(x => x).ToArray());
            Assert.Equal(4, Get<DataGridView>("currentScoreCard").Rows.Count);
            Assert.NotEqual("N/A", Get<Label>("lblCurrentGrade").Text);
            // The loan, which the spare income does not go to, is projected with its own payment.
            XmlNode loan = TestUtil.Field<Refactor>(_form, "_base").Node("./finances/projected/debts/debt[payee='Car loan']");
            // One month at 7% a year on 5000 gives 5000 × (1 + 0.07/12) ≈ 5029.17, and taking away
            // the 200 minimum leaves about 4829.17, checked to 2 places.
            Assert.Equal(5000 * (1 + .07 / 12) - 200, float.Parse(loan.Attributes["balance"].Value), 2);
        }
        [Fact]
        public void ComfortSliderMovesTheSplitAndTheAnalysisSlider()
        {
            EnterFinances(_form, "Visa");
            string[] before = Column("results", 1);
            // Scroll is called by hand after Value is set, and it must both change the split and
            // copy 90 to the analysis slider.
            Get<TrackBar>("comfortLevel").Value = 90;
            TestUtil.Call(_form, "comfortLevel_Scroll", _form, EventArgs.Empty);
            Assert.NotEqual(before, Column("results", 1));
            Assert.Equal(90, Get<TrackBar>("analysisComfortLevel").Value);
        }

        [Fact]
        public void AnalysisTabDrawsBothProjectionsAndGrades()
        {
            EnterFinances(_form, "Visa");
            TabControl tabs = Get<TabControl>("tabs");
            // Selecting the page at index 2 runs the drawing for the analysis tab.
            TestUtil.Call(_form, "tabs_Selecting", tabs, new TabControlCancelEventArgs(Get<TabPage>("analysisTab"), 2, false, TabControlAction.Selecting));
            Assert.Contains(Get<ZedGraphControl>("debtChart").GraphPane.CurveList, c => c.Label.Text == "Car loan");
            Assert.Contains(Get<ZedGraphControl>("creditChart").GraphPane.CurveList, c => c.Label.Text == "Savings");
            Assert.NotEmpty(Get<DataGridView>("scoreCard").Rows);
            Assert.NotEqual("N/A", Get<Label>("lblGrade").Text);
        }

        [Fact]
        public void AnalysisOfAnUnsolvableMonthPaysNoNegativeMinimum()
        {
            // Rent of 1500 against income of 1000 leaves nothing for the loan's 200 minimum.
            Enter(_form, "NewDebt_UpdateData", new NewDebtArgs(), Loan("Car loan", 5000, 200, 12));
            Enter(_form, "NewIncome_UpdateData", new NewCreditArgs(), Income("Salary", 1000));
            Enter(_form, "NewExpense_UpdateData", new NewExpenseArgs(), ExpenseOn("Rent", 1500, ""));
            // With no payment, the first point is 5000 × (1 + 0.12/12) = 5050.
            TestUtil.Call(_form, "tabs_Selecting", Get<TabControl>("tabs"), new TabControlCancelEventArgs(Get<TabPage>("analysisTab"), 2, false, TabControlAction.Selecting));
            // Income is $500 short of the rent: the loan is paid nothing, not minus $500.
            Assert.Equal(5050, Get<ZedGraphControl>("debtChart").GraphPane.CurveList["Car loan"].Points[0].Y, 2);
        }

        [Fact]
        public void ApplyCopiesTheAnalysisComfortToTheSummaryAndTheDocument()
        {
            // Only the analysis slider is moved; Apply must then carry 80 to both the summary
            // slider and the document attribute.
            Get<TrackBar>("analysisComfortLevel").Value = 80;
            TestUtil.Call(_form, "applyAnalysis_Click", _form, EventArgs.Empty);
            Assert.Equal(80, Get<TrackBar>("comfortLevel").Value);
            Assert.Contains("analysis=\"80\"", TestUtil.Field<Refactor>(_form, "_base").Contents);
        }

        [Fact]
        public void RatioTabDrawsBothPies()
        {
            EnterFinances(_form, "Visa");
            TestUtil.Call(_form, "tabs_Selecting", Get<TabControl>("tabs"), new TabControlCancelEventArgs(Get<TabPage>("ratioTab"), 3, false, TabControlAction.Selecting));
            // Each expense slice's label begins with the expense name, so the text before ':' is
            // compared.
            Assert.Equal(new[] { "Groceries", "Rent" }, Get<ZedGraphControl>("expenseRatio").GraphPane.CurveList.Select(c => c.Label.Text.Split(':')[0]).OrderBy(x => x).ToArray());
            // One slice for each of the two debts.
            Assert.Equal(2, Get<ZedGraphControl>("debtRatio").GraphPane.CurveList.Count);
        }

        [Fact]
        public void SaveAsWritesTheFileThatTheNextStartOpens()
        {
            EnterFinances(_form, "Visa");
            string file = Path.Combine(_folder, "home.debts");
            // The callback fills in and confirms the save dialog that SaveFinancesAs opens.
            using (TestUtil.Modals(f => AnswerFileDialog(f, file)))
                TestUtil.Call(_form, "SaveFinancesAs", _form, EventArgs.Empty);
            Assert.EndsWith(" - home.debts", _form.Text);
            Assert.Contains("Car loan", File.ReadAllText(file));
            // The closing handler runs before disposal, and it is what lets the next Form1 start
            // on home.debts.
            TestUtil.Call(_form, "Form1_FormClosing", _form, new FormClosingEventArgs(CloseReason.UserClosing, false));
            _form.Dispose();

            _form = new Form1();
            Assert.EndsWith(" - home.debts", _form.Text);
            // The reopened file holds 2 debts, 2 expenses, 1 income and 2 assets, just as entered.
            Assert.Equal(new[] { 2, 2, 1, 2 }, new[] { "debtList", "expenseList", "incomeList", "assetList" }.Select(l => Get<DataGridView>(l).Rows.Count).ToArray());
        }

        [Fact]
        public void ClosingWithUnsavedChangesAsksToSave()
        {
            EnterFinances(_form, "Visa");
            using (TestUtil.ModalWatch watch = TestUtil.Modals(null))
            {
                TestUtil.Call(_form, "Form1_FormClosing", _form, new FormClosingEventArgs(CloseReason.UserClosing, false));
                // Exactly one modal window appears, and its caption is "Confirmation".
                Assert.Equal(new[] { "Confirmation" }, watch.Captions);
            }
        }

        /// <summary>
        /// Types a name into Mono's file dialog and presses its Save button.
        /// </summary>
        private static void AnswerFileDialog(Form dialog, string file)
        {
            Control[] all = Flatten(dialog).ToArray();
            // Takes the combo box by its name, or else the first editable drop-down, as the file
            // name field.
            all.OfType<ComboBox>().First(c => c.Name == "fileNameComboBox" || c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
            all.OfType<Button>().First(b => b.Text == "Save").PerformClick();
        }

        /// <summary>
        /// Yields depth-first, each control before its children, so controls nested in panels are
        /// found too.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<Control> Flatten(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control child in Flatten(c))
                    yield return child;
            }
        }
    }
}
