using System.Drawing;
using System.Windows.Forms;
using ZedGraph;
using Label = System.Windows.Forms.Label;

namespace DebtManager
{
    public partial class Form1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Lays out the menu and the four tabs and joins each control to its handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.helpProvider1 = new HelpProvider();
            this.menuStrip1 = new MenuStrip();
            this.tabs = new TabControl();
            this.summaryTab = new TabPage();
            this.debtTab = new TabPage();
            this.analysisTab = new TabPage();
            this.ratioTab = new TabPage();
            this.SuspendLayout();

            //
            // menuStrip1
            //
            this.saveToolStripMenuItem = NewMenuItem("&Save", this.SaveFinances);
            this.saveToolStripMenuItem.Enabled = false;
            this.saveAsToolStripMenuItem = NewMenuItem("Save &As...", this.SaveFinancesAs);
            this.exportToolStripMenuItem = NewMenuItem("&Export...", this.ExportFile);
            this.importToolStripMenuItem = NewMenuItem("&Import...", this.ImportFile);
            this.printPreviewToolStripMenuItem = NewMenuItem("Print pre&view...", this.printPreviewToolStripMenuItem_Click);
            this.printToolStripMenuItem = NewMenuItem("&Print...", this.printToolStripMenuItem_Click);
            this.fileToolStripMenuItem = NewMenuItem("&File", null, this.saveToolStripMenuItem, this.saveAsToolStripMenuItem,
                new ToolStripSeparator(), this.exportToolStripMenuItem, this.importToolStripMenuItem,
                new ToolStripSeparator(), this.printPreviewToolStripMenuItem, this.printToolStripMenuItem);

            this.updateDebtItemToolStripMenuItem = NewMenuItem("&Update", null);
            this.deleteDebtItemToolStripMenuItem = NewMenuItem("&Delete", null);
            this.debtsToolStripMenuItem = NewMenuItem("&Debts", this.debtsToolStripMenuItem_Click,
                NewMenuItem("&New...", this.AddDebt), this.updateDebtItemToolStripMenuItem, this.deleteDebtItemToolStripMenuItem);
            this.updateExpenseToolStripMenuItem = NewMenuItem("&Update", null);
            this.deleteExpenseToolStripMenuItem = NewMenuItem("&Delete", null);
            this.expensesToolStripMenuItem = NewMenuItem("&Expenses", this.expensesToolStripMenuItem_Click,
                NewMenuItem("&New...", this.AddExpenses), this.updateExpenseToolStripMenuItem, this.deleteExpenseToolStripMenuItem);
            this.updateIncomeToolStripMenuItem = NewMenuItem("&Update", null);
            this.deleteIncomeToolStripMenuItem = NewMenuItem("&Delete", null);
            this.incomeToolStripMenuItem = NewMenuItem("&Income", this.incomeToolStripMenuItem_Click,
                NewMenuItem("&New...", this.AddIncome), this.updateIncomeToolStripMenuItem, this.deleteIncomeToolStripMenuItem);
            this.updateAssetToolStripMenuItem = NewMenuItem("&Update", null);
            this.deleteAssetToolStripMenuItem = NewMenuItem("&Delete", null);
            this.assetsToolStripMenuItem = NewMenuItem("&Savings", this.assetsToolStripMenuItem_Click,
                NewMenuItem("&New...", this.AddAssets), this.updateAssetToolStripMenuItem, this.deleteAssetToolStripMenuItem);
            foreach (ToolStripMenuItem item in new ToolStripMenuItem[] {
                this.updateDebtItemToolStripMenuItem, this.deleteDebtItemToolStripMenuItem,
                this.updateExpenseToolStripMenuItem, this.deleteExpenseToolStripMenuItem,
                this.updateIncomeToolStripMenuItem, this.deleteIncomeToolStripMenuItem,
                this.updateAssetToolStripMenuItem, this.deleteAssetToolStripMenuItem })
                item.Enabled = false;

            this.getMachineCodeToolStripMenuItem = NewMenuItem("Get &machine code...", this.getMachineCodeToolStripMenuItem_Click);
            this.applyUserCodeToolStripMenuItem = NewMenuItem("Apply &user code...", this.applyUserCodeToolStripMenuItem_Click);
            this.loadLicenseToolStripMenuItem = NewMenuItem("&Load license...", this.loadLicenseToolStripMenuItem_Click);
            this.licenseToolStripMenuItem = NewMenuItem("&License", null, this.getMachineCodeToolStripMenuItem,
                this.applyUserCodeToolStripMenuItem, this.loadLicenseToolStripMenuItem);

            this.manualToolStripMenuItem = NewMenuItem("&Manual", this.manualToolStripMenuItem_Click);
            this.onTheWebToolStripMenuItem = NewMenuItem("On the &web", this.onTheWebToolStripMenuItem_Click);
            this.checkForUpdateToolStripMenuItem = NewMenuItem("Check for &update", this.checkForUpdateToolStripMenuItem_Click);
            this.helpToolStripMenuItem = NewMenuItem("&Help", null, this.manualToolStripMenuItem,
                this.onTheWebToolStripMenuItem, this.checkForUpdateToolStripMenuItem);

            this.menuStrip1.Items.AddRange(new ToolStripItem[] { this.fileToolStripMenuItem, this.debtsToolStripMenuItem,
                this.expensesToolStripMenuItem, this.incomeToolStripMenuItem, this.assetsToolStripMenuItem,
                this.licenseToolStripMenuItem, this.helpToolStripMenuItem });
            this.menuStrip1.Name = "menuStrip1";

            //
            // tabs
            //
            this.tabs.Controls.AddRange(new Control[] { this.summaryTab, this.debtTab, this.analysisTab, this.ratioTab });
            this.tabs.Dock = DockStyle.Fill;
            this.tabs.Name = "tabs";
            this.tabs.Selecting += new TabControlCancelEventHandler(this.tabs_Selecting);
            this.helpProvider1.SetHelpKeyword(this.tabs, "summary.htm");
            this.helpProvider1.SetHelpNavigator(this.tabs, HelpNavigator.Topic);
            this.helpProvider1.SetShowHelp(this.tabs, true);
            SetupPage(this.summaryTab, "summaryTab", "Summary");
            SetupPage(this.debtTab, "debtTab", "Debts, expenses, income and savings");
            SetupPage(this.analysisTab, "analysisTab", "Analysis");
            SetupPage(this.ratioTab, "ratioTab", "Ratios");

            //
            // summaryTab
            //
            this.lblTotalDebt = NewLabel(this.summaryTab, "lblTotalDebt", "Total debt:", 10, 15, false);
            this.totalDebt = NewValueBox(this.summaryTab, "totalDebt", 150, 12);
            this.lblTotalAssets = NewLabel(this.summaryTab, "lblTotalAssets", "Total savings:", 290, 15, false);
            this.assetTotal = NewValueBox(this.summaryTab, "assetTotal", 430, 12);
            this.lblCurrentPayments = NewLabel(this.summaryTab, "lblCurrentPayments", "Monthly payments:", 10, 43, false);
            this.monthlyPayments = NewValueBox(this.summaryTab, "monthlyPayments", 150, 40);
            this.lblCurrentIncome = NewLabel(this.summaryTab, "lblCurrentIncome", "Monthly income:", 290, 43, false);
            this.monthlyIncome = NewValueBox(this.summaryTab, "monthlyIncome", 430, 40);
            this.lblCurrentExpenses = NewLabel(this.summaryTab, "lblCurrentExpenses", "Monthly expenses:", 10, 71, false);
            this.monthlyExpenses = NewValueBox(this.summaryTab, "monthlyExpenses", 150, 68);
            this.blueLine = new Label();
            this.blueLine.BackColor = Color.SteelBlue;
            this.blueLine.Location = new Point(10, 100);
            this.blueLine.Name = "blueLine";
            this.blueLine.Size = new Size(960, 2);
            this.summaryTab.Controls.Add(this.blueLine);
            this.lblAllocation = NewLabel(this.summaryTab, "lblAllocation", "Allocation", 10, 110, true);
            this.allocationResults = NewLabel(this.summaryTab, "allocationResults", "", 10, 134, false);
            this.allocationResults.AutoSize = false;
            this.allocationResults.Size = new Size(590, 36);
            NewLabel(this.summaryTab, "lblComfort", "Debt payoff  <  spare income  >  savings", 620, 110, false);
            this.comfortLevel = NewSlider(this.summaryTab, "comfortLevel", 620, 130);
            this.comfortLevel.Scroll += new System.EventHandler(this.comfortLevel_Scroll);
            this.lblPayments = NewLabel(this.summaryTab, "lblPayments", "Debt payments", 10, 178, true);
            this.debtPayment = NewGrid(this.summaryTab, "debtPayment", 10, 198, 600, 170, "Payee", "Beyond minimum", "Payment", "Due");
            this.lblContributions = NewLabel(this.summaryTab, "lblContributions", "Savings contributions and withdrawals", 10, 378, true);
            this.results = NewGrid(this.summaryTab, "results", 10, 398, 600, 150, "Account", "Contribution", "Withdrawal");
            this.lblCurrentScore = NewLabel(this.summaryTab, "lblCurrentScore", "Current score card", 620, 178, true);
            this.currentScoreCard = NewGrid(this.summaryTab, "currentScoreCard", 620, 198, 360, 170, "Item", "Influence", "Grade");
            this.currentScoreCard.Columns[1].FillWeight = 300;
            this.lblCurrentGrade = NewLabel(this.summaryTab, "lblCurrentGrade", "N/A", 620, 378, true);
            this.lblCurrentGrade.Font = new Font(this.Font.FontFamily, 20F, FontStyle.Bold);

            //
            // debtTab
            //
            this.lblDebts = NewLabel(this.debtTab, "lblDebts", "Debts", 10, 8, true);
            this.debtList = NewGrid(this.debtTab, "debtList", 10, 28, 470, 260, "Id", "Payee", "Type", "Balance", "Minimum", "APR", "Due");
            this.newDebt = NewButton(this.debtTab, "newDebt", "New...", 10, 294, this.newDebt_Click);
            this.updateDebtItem = NewButton(this.debtTab, "updateDebtItem", "Update...", 95, 294, this.updateDebtItem_Click);
            this.removeDebt = NewButton(this.debtTab, "removeDebt", "Remove", 180, 294, this.removeDebt_Click);
            this.debtList.KeyDown += new KeyEventHandler(this.debtList_KeyDown);
            this.debtList.KeyUp += new KeyEventHandler(this.debtList_KeyUp);
            this.debtList.CellClick += new DataGridViewCellEventHandler(this.debtList_CellClick);
            this.debtList.CellContentClick += new DataGridViewCellEventHandler(this.debtList_CellContentClick);
            this.debtList.CellDoubleClick += new DataGridViewCellEventHandler(this.debtList_CellDoubleClick);
            this.debtList.RowHeaderMouseClick += new DataGridViewCellMouseEventHandler(this.debtList_RowHeaderMouseClick);
            this.debtList.RowHeaderMouseDoubleClick += new DataGridViewCellMouseEventHandler(this.debtList_RowHeaderMouseDoubleClick);
            this.debtList.SelectionChanged += new System.EventHandler(this.debtList_SelectionChanged);

            this.lblExpenses = NewLabel(this.debtTab, "lblExpenses", "Expenses", 500, 8, true);
            this.expenseList = NewGrid(this.debtTab, "expenseList", 500, 28, 470, 260, "Id", "Name", "Amount", "Type", "Interval");
            this.newExpense = NewButton(this.debtTab, "newExpense", "New...", 500, 294, this.newExpense_Click);
            this.updateExpenseItem = NewButton(this.debtTab, "updateExpenseItem", "Update...", 585, 294, this.updateExpenseItem_Click);
            this.removeExpense = NewButton(this.debtTab, "removeExpense", "Remove", 670, 294, this.removeExpense_Click);
            this.expenseList.KeyDown += new KeyEventHandler(this.expenseList_KeyDown);
            this.expenseList.KeyUp += new KeyEventHandler(this.expenseList_KeyUp);
            this.expenseList.CellClick += new DataGridViewCellEventHandler(this.expenseList_CellClick);
            this.expenseList.CellContentClick += new DataGridViewCellEventHandler(this.expenseList_CellContentClick);
            this.expenseList.CellDoubleClick += new DataGridViewCellEventHandler(this.expenseList_CellDoubleClick);
            this.expenseList.RowHeaderMouseClick += new DataGridViewCellMouseEventHandler(this.expenseList_RowHeaderMouseClick);
            this.expenseList.RowHeaderMouseDoubleClick += new DataGridViewCellMouseEventHandler(this.expenseList_RowHeaderMouseDoubleClick);
            this.expenseList.SelectionChanged += new System.EventHandler(this.expenseList_SelectionChanged);

            this.lblIncome = NewLabel(this.debtTab, "lblIncome", "Income", 10, 334, true);
            this.incomeList = NewGrid(this.debtTab, "incomeList", 10, 354, 470, 260, "Id", "Source", "Amount", "Interval");
            this.newIncome = NewButton(this.debtTab, "newIncome", "New...", 10, 620, this.newIncome_Click);
            this.updateIncomeItem = NewButton(this.debtTab, "updateIncomeItem", "Update...", 95, 620, this.updateIncomeItem_Click);
            this.removeIncome = NewButton(this.debtTab, "removeIncome", "Remove", 180, 620, this.removeIncome_Click);
            this.incomeList.KeyDown += new KeyEventHandler(this.incomeList_KeyDown);
            this.incomeList.KeyUp += new KeyEventHandler(this.incomeList_KeyUp);
            this.incomeList.CellClick += new DataGridViewCellEventHandler(this.incomeList_CellClick);
            this.incomeList.CellContentClick += new DataGridViewCellEventHandler(this.incomeList_CellContentClick);
            this.incomeList.CellContentDoubleClick += new DataGridViewCellEventHandler(this.incomeList_CellContentDoubleClick);
            this.incomeList.RowHeaderMouseClick += new DataGridViewCellMouseEventHandler(this.incomeList_RowHeaderMouseClick);
            this.incomeList.RowHeaderMouseDoubleClick += new DataGridViewCellMouseEventHandler(this.incomeList_RowHeaderMouseDoubleClick);
            this.incomeList.SelectionChanged += new System.EventHandler(this.incomeList_SelectionChanged);

            this.lblAssets = NewLabel(this.debtTab, "lblAssets", "Savings", 500, 334, true);
            this.assetList = NewGrid(this.debtTab, "assetList", 500, 354, 470, 260, "Id", "Account", "Balance", "APR");
            this.newAsset = NewButton(this.debtTab, "newAsset", "New...", 500, 620, this.newAsset_Click);
            this.updateAssetItem = NewButton(this.debtTab, "updateAssetItem", "Update...", 585, 620, this.updateAssetItem_Click);
            this.removeAsset = NewButton(this.debtTab, "removeAsset", "Remove", 670, 620, this.removeAsset_Click);
            this.assetList.KeyDown += new KeyEventHandler(this.assetList_KeyDown);
            this.assetList.KeyUp += new KeyEventHandler(this.assetList_KeyUp);
            this.assetList.CellClick += new DataGridViewCellEventHandler(this.assetList_CellClick);
            this.assetList.CellContentClick += new DataGridViewCellEventHandler(this.assetList_CellContentClick);
            this.assetList.CellContentDoubleClick += new DataGridViewCellEventHandler(this.assetList_CellContentDoubleClick);
            this.assetList.CellEnter += new DataGridViewCellEventHandler(this.assetList_CellEnter);
            this.assetList.RowHeaderMouseClick += new DataGridViewCellMouseEventHandler(this.assetList_RowHeaderMouseClick);
            this.assetList.RowHeaderMouseDoubleClick += new DataGridViewCellMouseEventHandler(this.assetList_RowHeaderMouseDoubleClick);
            this.assetList.SelectionChanged += new System.EventHandler(this.assetList_SelectionChanged);

            foreach (DataGridView list in new DataGridView[] { this.debtList, this.expenseList, this.incomeList, this.assetList })
                list.Columns[0].Visible = false;
            foreach (Button button in new Button[] { this.updateDebtItem, this.removeDebt, this.updateExpenseItem,
                this.removeExpense, this.updateIncomeItem, this.removeIncome, this.updateAssetItem, this.removeAsset })
                button.Enabled = false;

            //
            // analysisTab
            //
            this.lblFutureAnalysis = NewLabel(this.analysisTab, "lblFutureAnalysis", "Future analysis", 10, 8, true);
            this.debtChart = NewChart(this.analysisTab, "debtChart", 10, 30, 480, 330);
            this.creditChart = NewChart(this.analysisTab, "creditChart", 500, 30, 480, 330);
            this.lblProjected = NewLabel(this.analysisTab, "lblProjected", "Projected score card", 10, 370, true);
            this.scoreCard = NewGrid(this.analysisTab, "scoreCard", 10, 390, 720, 230, "Item", "Influence", "Grade");
            this.scoreCard.Columns[1].FillWeight = 300;
            this.lblGrade = NewLabel(this.analysisTab, "lblGrade", "N/A", 750, 390, true);
            this.lblGrade.Font = new Font(this.Font.FontFamily, 20F, FontStyle.Bold);
            NewLabel(this.analysisTab, "lblAnalysisComfort", "Debt payoff  <  spare income  >  savings", 750, 450, false);
            this.analysisComfortLevel = NewSlider(this.analysisTab, "analysisComfortLevel", 750, 470);
            this.analysisComfortLevel.Size = new Size(230, 45);
            this.analysisComfortLevel.ValueChanged += new System.EventHandler(this.analysisComfortLevel_ValueChanged);
            this.applyAnalysis = NewButton(this.analysisTab, "applyAnalysis", "Apply", 750, 520, this.applyAnalysis_Click);

            //
            // ratioTab
            //
            this.lblRatios = NewLabel(this.ratioTab, "lblRatios", "Ratios", 10, 8, true);
            this.expenseRatio = NewChart(this.ratioTab, "expenseRatio", 10, 30, 480, 260);
            this.debtRatio = NewChart(this.ratioTab, "debtRatio", 500, 30, 480, 260);
            foreach (ZedGraphControl pie in new ZedGraphControl[] { this.expenseRatio, this.debtRatio })
            {
                pie.IsShowPointValues = true;
                pie.PointValueEvent += new ZedGraphControl.PointValueHandler(this.RatioToolTipHandler);
            }

            //
            // Form1
            //
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(1000, 720);
            this.Controls.Add(this.tabs);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "Form1";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.FormClosing += new FormClosingEventHandler(this.Form1_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private static ToolStripMenuItem NewMenuItem(string text, System.EventHandler click, params ToolStripItem[] items)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text);
            if (click != null)
                item.Click += click;
            item.DropDownItems.AddRange(items);
            return item;
        }

        private static void SetupPage(TabPage page, string name, string text)
        {
            page.Name = name;
            page.Text = text;
            page.AutoScroll = true;
            page.Padding = new Padding(3);
        }

        private static Label NewLabel(Control parent, string name, string text, int x, int y, bool header)
        {
            Label label = new Label();
            label.AutoSize = true;
            label.Location = new Point(x, y);
            label.Name = name;
            label.Text = text;
            if (header)
            {
                label.Font = new Font(parent.Font, FontStyle.Bold);
                label.ForeColor = Color.SteelBlue;
            }
            parent.Controls.Add(label);
            return label;
        }

        private static TextBox NewValueBox(Control parent, string name, int x, int y)
        {
            TextBox box = new TextBox();
            box.Location = new Point(x, y);
            box.Name = name;
            box.ReadOnly = true;
            box.Size = new Size(120, 20);
            box.TextAlign = HorizontalAlignment.Right;
            parent.Controls.Add(box);
            return box;
        }

        private static TrackBar NewSlider(Control parent, string name, int x, int y)
        {
            TrackBar bar = new TrackBar();
            bar.Location = new Point(x, y);
            bar.Maximum = 100;
            bar.Name = name;
            bar.Size = new Size(360, 45);
            bar.TickFrequency = 10;
            parent.Controls.Add(bar);
            return bar;
        }

        private static Button NewButton(Control parent, string name, string text, int x, int y, System.EventHandler click)
        {
            Button button = new Button();
            button.Location = new Point(x, y);
            button.Name = name;
            button.Size = new Size(80, 24);
            button.Text = text;
            button.Click += click;
            parent.Controls.Add(button);
            return button;
        }

        private static DataGridView NewGrid(Control parent, string name, int x, int y, int width, int height, params string[] headers)
        {
            DataGridView grid = new DataGridView();
            foreach (string header in headers)
                grid.Columns.Add(header.Replace(" ", ""), header);
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            grid.BackgroundColor = SystemColors.Window;
            grid.Location = new Point(x, y);
            grid.MultiSelect = false;
            grid.Name = name;
            grid.ReadOnly = true;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.Size = new Size(width, height);
            parent.Controls.Add(grid);
            return grid;
        }

        private static ZedGraphControl NewChart(Control parent, string name, int x, int y, int width, int height)
        {
            ZedGraphControl chart = new ZedGraphControl();
            chart.Location = new Point(x, y);
            chart.Name = name;
            chart.Size = new Size(width, height);
            parent.Controls.Add(chart);
            return chart;
        }

        #endregion

        private HelpProvider helpProvider1;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem saveToolStripMenuItem;
        private ToolStripMenuItem saveAsToolStripMenuItem;
        private ToolStripMenuItem exportToolStripMenuItem;
        private ToolStripMenuItem importToolStripMenuItem;
        private ToolStripMenuItem printPreviewToolStripMenuItem;
        private ToolStripMenuItem printToolStripMenuItem;
        private ToolStripMenuItem debtsToolStripMenuItem;
        private ToolStripMenuItem updateDebtItemToolStripMenuItem;
        private ToolStripMenuItem deleteDebtItemToolStripMenuItem;
        private ToolStripMenuItem expensesToolStripMenuItem;
        private ToolStripMenuItem updateExpenseToolStripMenuItem;
        private ToolStripMenuItem deleteExpenseToolStripMenuItem;
        private ToolStripMenuItem incomeToolStripMenuItem;
        private ToolStripMenuItem updateIncomeToolStripMenuItem;
        private ToolStripMenuItem deleteIncomeToolStripMenuItem;
        private ToolStripMenuItem assetsToolStripMenuItem;
        private ToolStripMenuItem updateAssetToolStripMenuItem;
        private ToolStripMenuItem deleteAssetToolStripMenuItem;
        private ToolStripMenuItem licenseToolStripMenuItem;
        private ToolStripMenuItem getMachineCodeToolStripMenuItem;
        private ToolStripMenuItem applyUserCodeToolStripMenuItem;
        private ToolStripMenuItem loadLicenseToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem manualToolStripMenuItem;
        private ToolStripMenuItem onTheWebToolStripMenuItem;
        private ToolStripMenuItem checkForUpdateToolStripMenuItem;
        private TabControl tabs;
        private TabPage summaryTab;
        private TabPage debtTab;
        private TabPage analysisTab;
        private TabPage ratioTab;
        private Label lblTotalDebt;
        private TextBox totalDebt;
        private Label lblTotalAssets;
        private TextBox assetTotal;
        private Label lblCurrentPayments;
        private TextBox monthlyPayments;
        private Label lblCurrentIncome;
        private TextBox monthlyIncome;
        private Label lblCurrentExpenses;
        private TextBox monthlyExpenses;
        private Label blueLine;
        private Label lblAllocation;
        private Label allocationResults;
        private TrackBar comfortLevel;
        private Label lblPayments;
        private DataGridView debtPayment;
        private Label lblContributions;
        private DataGridView results;
        private Label lblCurrentScore;
        private DataGridView currentScoreCard;
        private Label lblCurrentGrade;
        private Label lblDebts;
        private DataGridView debtList;
        private Button newDebt;
        private Button updateDebtItem;
        private Button removeDebt;
        private Label lblExpenses;
        private DataGridView expenseList;
        private Button newExpense;
        private Button updateExpenseItem;
        private Button removeExpense;
        private Label lblIncome;
        private DataGridView incomeList;
        private Button newIncome;
        private Button updateIncomeItem;
        private Button removeIncome;
        private Label lblAssets;
        private DataGridView assetList;
        private Button newAsset;
        private Button updateAssetItem;
        private Button removeAsset;
        private Label lblFutureAnalysis;
        private ZedGraphControl debtChart;
        private ZedGraphControl creditChart;
        private Label lblProjected;
        private DataGridView scoreCard;
        private Label lblGrade;
        private TrackBar analysisComfortLevel;
        private Button applyAnalysis;
        private Label lblRatios;
        private ZedGraphControl expenseRatio;
        private ZedGraphControl debtRatio;
    }
}
