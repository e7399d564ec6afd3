/*
 * Starts the main window from saved settings and keeps the finances in step between the grids, the
 * menus and the XML document held by _base. The constructor runs the licence handler first, so
 * _base and the title exist. It then feeds the last file's text through the same handler an import
 * uses. Saving writes _base.Contents to _fileName and falls back to Save As while no file is
 * named. New or edited debts come back from the NewDebt dialog as an XML node. Each gets a GUID
 * when new, is shown in its grid row, is stored in the document under that id and gets update and
 * delete menu entries. _updated marks unsaved edits: each debt change sets it, and a load or a
 * save clears it.
 */
using System;
using System.Collections;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace DebtManager
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Holds the finances document and the title. Contents, Node, AssignLoad and DeepImport all
        /// go through it.
        /// </summary>
        private Refactor _base;
        private Settings _settings;
        /// <summary>
        /// Empty means no file has been chosen yet, and SaveFinances then routes to Save As.
        /// </summary>
        private string _fileName = "";
        /// <summary>
        /// True after an edit until the next save or load.
        /// </summary>
        private bool _updated;
        private bool _hasEscrowItems;
        private Hashtable _creditCardExpenses = new Hashtable();
        private DuplicateSortedList<float, Expense> _sortedExpenses = new DuplicateSortedList<float, Expense>();
        private DuplicateSortedList<float, Debt> _sortedDebts = new DuplicateSortedList<float, Debt>();
        private PrintDocument _printDocument;
        private DataGridViewPrinter _dgvPrinter;
        private int _currentPage;
        private int _currentError;
        private int _currentWarning;
        private int _extraPages;

        /// <summary>
        /// Opens the file the last session named, or starts on empty finances.
        /// </summary>
        public Form1()
        {
            InitializeComponent();
            // The help file is looked for beside the program, whatever the current folder is.
            helpProvider1.HelpNamespace = Path.Combine(Application.StartupPath, "manual.htm");
            _settings = new Settings();
            // Builds _base and sets the title and the licence menus.
            ImportLic_UpdateData(this, EventArgs.Empty);
            // Integer division puts the slider at the middle, e.g. a Maximum of 10 gives 5 and a
            // Maximum of 9 gives 4.
            comfortLevel.Value = comfortLevel.Maximum / 2;

            string file = _settings.LoadFile;
            // An empty setting, or a file that has since been moved or deleted, starts on empty
            // finances.
            if (file.Length > 0 && File.Exists(file))
            {
                IOArgs args = new IOArgs();
                // The whole file is read and passed on as if imported, so a load and an import
                // share one path.
                args.Data = File.ReadAllText(file);
                ImportExport_UpdateData(this, args);
                // Save is enabled only when the file was loaded.
                if (saveToolStripMenuItem.Enabled)
                {
                    _fileName = file;
                    this.Text = _base.Title + " - " + FileName(_fileName);
                }
                // Loading is not a user edit, so the unsaved flag is cleared after the import
                // handler has run.
                _updated = false;
            }
            else
            {
                // There is no file to load, but the summaries are still computed once for the
                // empty data.
                ComputeSummaries();
            }
            // Copied last, so the analysis slider matches comfortLevel as it stands after any
            // load.
            analysisComfortLevel.Value = comfortLevel.Value;
        }

        /// <summary>
        /// The folder the file dialogs open in and the licence file lives in.
        /// </summary>
        private string DataPath
        {
            get { return Refactor.DataFolder; }
        }

        /// <summary>
        /// Keeps only the name part for the title bar, e.g. "C:\data\home.debts" gives
        /// "home.debts".
        /// </summary>
        private string FileName(string fileName)
        {
            return Path.GetFileName(fileName);
        }

        /// <summary>
        /// Empties the four lists and their update and delete menus.
        /// </summary>
        private void ClearData()
        {
            // Only the grids and menus are cleared here; the XML document in _base is left as it
            // is.
            foreach (DataGridView list in new DataGridView[] { debtList, expenseList, incomeList, assetList })
                list.Rows.Clear();
            foreach (ToolStripMenuItem menu in new ToolStripMenuItem[] {
                updateDebtItemToolStripMenuItem, deleteDebtItemToolStripMenuItem,
                updateExpenseToolStripMenuItem, deleteExpenseToolStripMenuItem,
                updateIncomeToolStripMenuItem, deleteIncomeToolStripMenuItem,
                updateAssetToolStripMenuItem, deleteAssetToolStripMenuItem })
            {
                // The menus are disabled until a later add puts an entry back and enables them
                // again.
                menu.DropDownItems.Clear();
                menu.Enabled = false;
            }
        }

        private void SaveFinances(object sender, EventArgs e)
        {
            // With no file yet, Save As is used; it sets _fileName before calling back here, so
            // the two methods do not loop, and a cancelled dialog simply ends the save.
            if (_fileName.Length == 0)
            {
                SaveFinancesAs(sender, e);
                return;
            }
            // The whole file is overwritten with the current document text.
            File.WriteAllText(_fileName, _base.Contents);
            _updated = false;
        }

        private void SaveFinancesAs(object sender, EventArgs e)
        {
            SaveFileDialog fd = new SaveFileDialog();
            fd.InitialDirectory = DataPath;
            fd.Filter = "Financial data files (*.debts)|*.debts";
            // Adds .debts when the user types a name without an extension.
            fd.DefaultExt = "debts";
            if (fd.ShowDialog(this) == DialogResult.OK)
            {
                // Set before SaveFinances runs, so that call writes the file instead of opening
                // this dialog again.
                _fileName = fd.FileName;
                // The next start opens this file.
                _base.AssignLoad(_fileName);
                SaveFinances(sender, e);
                // Save stays disabled until a file name exists; the constructor relies on this to
                // tell whether a load succeeded.
                saveToolStripMenuItem.Enabled = true;
                this.Text = _base.Title + " - " + FileName(_fileName);
            }
        }

        private void AddDebt(object sender, EventArgs e)
        {
            NewDebt dialog = new NewDebt();
            // Subscribed before the modal dialog opens, so the OK handler's event reaches this
            // form.
            dialog.UpdateData += new EventHandler<NewDebtArgs>(this.NewDebt_UpdateData);
            dialog.ShowDialog(this);
            // A form shown with ShowDialog is hidden, not disposed, when it closes, so it is
            // disposed here.
            dialog.Dispose();
        }

        /// <summary>
        /// Same new-or-existing flow as NewIncome_UpdateData, for debts.
        /// </summary>
        private void NewDebt_UpdateData(object sender, EventArgs e)
        {
            XmlNode debt = ((NewDebtArgs)e).Data;
            int index = 0;
            // An empty id marks a new debt; an edited one keeps the id given to it when it was
            // added.
            string uid = debt.Attributes["id"].Value;
            if (uid.Length == 0)
            {
                index = this.debtList.Rows.Add();
                // The new GUID is written into the node itself, so the grid row, the menus and the
                // stored node share one key.
                uid = Guid.NewGuid().ToString();
                debt.Attributes["id"].Value = uid;
            }
            // index goes by ref, so FindRow can change which row the following line fills.
            this.FindRow(this.debtList.Rows, uid, ref index);
            this.AddUpdateDebtListItem(this.debtList.Rows[index], debt, uid, false);
            // Summaries are recomputed after every add or edit, then the data is marked unsaved.
            this.ComputeSummaries();
            this._updated = true;
        }

        /// <summary>
        /// Same store-and-menu steps as AddUpdateCreditListItem, under debts. A node that is
        /// already in the document (inDocument) is only shown.
        /// </summary>
        private void AddUpdateDebtListItem(DataGridViewRow row, XmlNode debt, string uid, bool inDocument)
        {
            // Column 0 holds the id that rows are found by.
            row.Cells[0].Value = uid;
            string txt = debt.SelectSingleNode("payee").InnerText;
            row.Cells[1].Value = txt;
            row.Cells[2].Value = debt.Attributes["type"].Value;
            row.Cells[3].Value = this.CurrencyFormat(this.DebtBalance(debt));
            row.Cells[4].Value = this.CurrencyFormat(debt.Attributes["min"].Value);
            row.Cells[5].Value = this.EffectiveAPR(debt, DateTime.Today) + "%";
            // The stored due date is parsed with the current culture and shown as a short date.
            row.Cells[6].Value = DateTime.Parse(debt.Attributes["dueDate"].Value).ToShortDateString();
            if (!inDocument)
            {
                // The stored node is looked up by id. A new id is appended and a known one is
                // replaced, so the document keeps one node per debt. DeepImport brings the node
                // over from the dialog's own document.
                XmlNode node = this._base.Node("./finances/debts/debt[@id = '" + uid + "']");
                XmlNode debts = this._base.Node("./finances/debts");
                if (node == null)
                    debts.AppendChild(this._base.DeepImport(debt));
                else
                    debts.ReplaceChild(this._base.DeepImport(debt), node);
            }
            // Menu items are named by id, so editing a debt again does not add a second entry.
            if (!this.updateDebtItemToolStripMenuItem.DropDownItems.ContainsKey(uid))
            {
                ToolStripItem item = new ToolStripMenuItem();
                item.Text = txt;
                item.Name = uid;
                item.Click += new EventHandler(this.UpdateMenuDebt);
                this.updateDebtItemToolStripMenuItem.DropDownItems.Add(item);
            }
            this.updateDebtItemToolStripMenuItem.Enabled = true;
            if (!this.deleteDebtItemToolStripMenuItem.DropDownItems.ContainsKey(uid))
            {
                ToolStripItem item = new ToolStripMenuItem();
                item.Text = txt;
                item.Name = uid;
                item.Click += new EventHandler(this.DeleteMenuDebt);
                this.deleteDebtItemToolStripMenuItem.DropDownItems.Add(item);
            }
            this.deleteDebtItemToolStripMenuItem.Enabled = true;
        }
    }
}
