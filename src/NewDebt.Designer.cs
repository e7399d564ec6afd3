namespace DebtManager
{
    partial class NewDebt
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblPayee = new System.Windows.Forms.Label();
            this.payee = new System.Windows.Forms.TextBox();
            this.lblType = new System.Windows.Forms.Label();
            this.type = new System.Windows.Forms.ComboBox();
            this.lblBalance = new System.Windows.Forms.Label();
            this.balance = new System.Windows.Forms.TextBox();
            this.lblMinimum = new System.Windows.Forms.Label();
            this.minimum = new System.Windows.Forms.TextBox();
            this.lblAPR = new System.Windows.Forms.Label();
            this.apr = new System.Windows.Forms.TextBox();
            this.lblDueDate = new System.Windows.Forms.Label();
            this.dueDate = new System.Windows.Forms.DateTimePicker();
            this.lblLimit = new System.Windows.Forms.Label();
            this.limit = new System.Windows.Forms.TextBox();
            this.lblAdjustsDate = new System.Windows.Forms.Label();
            this.adjustsDate = new System.Windows.Forms.DateTimePicker();
            this.lblAdjustedAPR = new System.Windows.Forms.Label();
            this.adjustedAPR = new System.Windows.Forms.TextBox();
            this.items = new System.Windows.Forms.DataGridView();
            this.itemType = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.itemBalance = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.itemAPR = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.itemExpiration = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.itemAdjustedAPR = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.addItem = new System.Windows.Forms.Button();
            this.ok = new System.Windows.Forms.Button();
            this.cancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.items)).BeginInit();
            this.SuspendLayout();
            //
            // left column
            //
            this.lblPayee.Location = new System.Drawing.Point(12, 15);
            this.lblPayee.Size = new System.Drawing.Size(100, 20);
            this.lblPayee.Text = "Payee:";
            this.payee.Location = new System.Drawing.Point(115, 12);
            this.payee.Size = new System.Drawing.Size(160, 20);
            this.payee.TabIndex = 0;
            this.lblType.Location = new System.Drawing.Point(12, 43);
            this.lblType.Size = new System.Drawing.Size(100, 20);
            this.lblType.Text = "Type:";
            this.type.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.type.Items.AddRange(new object[] { "Credit card", "Loan", "Fixed mortgage", "Adjustable mortgage" });
            this.type.Location = new System.Drawing.Point(115, 40);
            this.type.Size = new System.Drawing.Size(160, 21);
            this.type.TabIndex = 1;
            this.type.SelectedIndexChanged += new System.EventHandler(this.type_SelectedIndexChanged);
            this.lblBalance.Location = new System.Drawing.Point(12, 71);
            this.lblBalance.Size = new System.Drawing.Size(100, 20);
            this.lblBalance.Text = "Balance:";
            this.balance.Location = new System.Drawing.Point(115, 68);
            this.balance.Size = new System.Drawing.Size(160, 20);
            this.balance.TabIndex = 2;
            this.lblMinimum.Location = new System.Drawing.Point(12, 99);
            this.lblMinimum.Size = new System.Drawing.Size(100, 20);
            this.lblMinimum.Text = "Minimum payment:";
            this.minimum.Location = new System.Drawing.Point(115, 96);
            this.minimum.Size = new System.Drawing.Size(160, 20);
            this.minimum.TabIndex = 3;
            this.lblAPR.Location = new System.Drawing.Point(12, 127);
            this.lblAPR.Size = new System.Drawing.Size(100, 20);
            this.lblAPR.Text = "APR:";
            this.apr.Location = new System.Drawing.Point(115, 124);
            this.apr.Size = new System.Drawing.Size(160, 20);
            this.apr.TabIndex = 4;
            this.lblDueDate.Location = new System.Drawing.Point(12, 155);
            this.lblDueDate.Size = new System.Drawing.Size(100, 20);
            this.lblDueDate.Text = "Due date:";
            this.dueDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dueDate.Location = new System.Drawing.Point(115, 152);
            this.dueDate.Size = new System.Drawing.Size(160, 20);
            this.dueDate.TabIndex = 5;
            //
            // right column
            //
            this.lblLimit.Location = new System.Drawing.Point(295, 15);
            this.lblLimit.Size = new System.Drawing.Size(100, 20);
            this.lblLimit.Text = "Credit limit:";
            this.limit.Location = new System.Drawing.Point(398, 12);
            this.limit.Size = new System.Drawing.Size(150, 20);
            this.limit.TabIndex = 6;
            this.lblAdjustsDate.Location = new System.Drawing.Point(295, 43);
            this.lblAdjustsDate.Size = new System.Drawing.Size(100, 20);
            this.lblAdjustsDate.Text = "Rate adjusts on:";
            this.adjustsDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.adjustsDate.Location = new System.Drawing.Point(398, 40);
            this.adjustsDate.Size = new System.Drawing.Size(150, 20);
            this.adjustsDate.TabIndex = 7;
            this.lblAdjustedAPR.Location = new System.Drawing.Point(295, 71);
            this.lblAdjustedAPR.Size = new System.Drawing.Size(100, 20);
            this.lblAdjustedAPR.Text = "Adjusted APR:";
            this.adjustedAPR.Location = new System.Drawing.Point(398, 68);
            this.adjustedAPR.Size = new System.Drawing.Size(150, 20);
            this.adjustedAPR.TabIndex = 8;
            //
            // items
            //
            this.itemType.HeaderText = "Type";
            this.itemType.Items.AddRange(new object[] { "Purchases", "Promo purchases", "Cash advance", "Balance transfer" });
            this.itemType.Width = 130;
            this.itemBalance.Width = 88;
            this.itemBalance.HeaderText = "Balance";
            this.itemAPR.Width = 88;
            this.itemAPR.HeaderText = "APR";
            this.itemExpiration.Width = 88;
            this.itemExpiration.HeaderText = "Promo expires";
            this.itemAdjustedAPR.Width = 88;
            this.itemAdjustedAPR.HeaderText = "Adjusted APR";
            this.items.AllowUserToAddRows = false;
            this.items.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.items.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
                this.itemType, this.itemBalance, this.itemAPR, this.itemExpiration, this.itemAdjustedAPR });
            this.items.Location = new System.Drawing.Point(12, 185);
            this.items.Size = new System.Drawing.Size(536, 160);
            this.items.TabIndex = 9;
            this.items.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.items_CellValueChanged);
            this.items.CurrentCellDirtyStateChanged += new System.EventHandler(this.items_CurrentCellDirtyStateChanged);
            this.addItem.Location = new System.Drawing.Point(12, 353);
            this.addItem.Size = new System.Drawing.Size(90, 23);
            this.addItem.TabIndex = 10;
            this.addItem.Text = "Add item";
            this.addItem.Click += new System.EventHandler(this.addItem_Click);
            //
            // ok, cancel
            //
            this.ok.Location = new System.Drawing.Point(392, 385);
            this.ok.Size = new System.Drawing.Size(75, 23);
            this.ok.TabIndex = 11;
            this.ok.Text = "OK";
            this.ok.Click += new System.EventHandler(this.ok_Click);
            this.cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancel.Location = new System.Drawing.Point(473, 385);
            this.cancel.Size = new System.Drawing.Size(75, 23);
            this.cancel.TabIndex = 12;
            this.cancel.Text = "Cancel";
            //
            // NewDebt
            //
            this.AcceptButton = this.ok;
            this.CancelButton = this.cancel;
            this.ClientSize = new System.Drawing.Size(560, 420);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.lblPayee, this.payee, this.lblType, this.type, this.lblBalance, this.balance,
                this.lblMinimum, this.minimum, this.lblAPR, this.apr, this.lblDueDate, this.dueDate,
                this.lblLimit, this.limit, this.lblAdjustsDate, this.adjustsDate, this.lblAdjustedAPR, this.adjustedAPR,
                this.items, this.addItem, this.ok, this.cancel });
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Debt";
            ((System.ComponentModel.ISupportInitialize)(this.items)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblPayee;
        private System.Windows.Forms.TextBox payee;
        private System.Windows.Forms.Label lblType;
        private System.Windows.Forms.ComboBox type;
        private System.Windows.Forms.Label lblBalance;
        private System.Windows.Forms.TextBox balance;
        private System.Windows.Forms.Label lblMinimum;
        private System.Windows.Forms.TextBox minimum;
        private System.Windows.Forms.Label lblAPR;
        private System.Windows.Forms.TextBox apr;
        private System.Windows.Forms.Label lblDueDate;
        private System.Windows.Forms.DateTimePicker dueDate;
        private System.Windows.Forms.Label lblLimit;
        private System.Windows.Forms.TextBox limit;
        private System.Windows.Forms.Label lblAdjustsDate;
        private System.Windows.Forms.DateTimePicker adjustsDate;
        private System.Windows.Forms.Label lblAdjustedAPR;
        private System.Windows.Forms.TextBox adjustedAPR;
        private System.Windows.Forms.DataGridView items;
        private System.Windows.Forms.DataGridViewComboBoxColumn itemType;
        private System.Windows.Forms.DataGridViewTextBoxColumn itemBalance;
        private System.Windows.Forms.DataGridViewTextBoxColumn itemAPR;
        private System.Windows.Forms.DataGridViewTextBoxColumn itemExpiration;
        private System.Windows.Forms.DataGridViewTextBoxColumn itemAdjustedAPR;
        private System.Windows.Forms.Button addItem;
        private System.Windows.Forms.Button ok;
        private System.Windows.Forms.Button cancel;
    }
}
