namespace DebtManager
{
    partial class NewExpense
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
            this.lblName = new System.Windows.Forms.Label();
            this.name = new System.Windows.Forms.TextBox();
            this.lblAmount = new System.Windows.Forms.Label();
            this.amount = new System.Windows.Forms.TextBox();
            this.lblInterval = new System.Windows.Forms.Label();
            this.interval = new System.Windows.Forms.ComboBox();
            this.lblDueDate = new System.Windows.Forms.Label();
            this.dueDate = new System.Windows.Forms.DateTimePicker();
            this.weekday = new System.Windows.Forms.ComboBox();
            this.lblType = new System.Windows.Forms.Label();
            this.type = new System.Windows.Forms.ComboBox();
            this.creditCard = new System.Windows.Forms.CheckBox();
            this.lblCcName = new System.Windows.Forms.Label();
            this.ccName = new System.Windows.Forms.ComboBox();
            this.ok = new System.Windows.Forms.Button();
            this.cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.lblName.Location = new System.Drawing.Point(12, 15);
            this.lblName.Size = new System.Drawing.Size(100, 20);
            this.lblName.Text = "Name:";
            this.name.Location = new System.Drawing.Point(115, 12);
            this.name.Size = new System.Drawing.Size(160, 20);
            this.name.TabIndex = 0;
            this.lblAmount.Location = new System.Drawing.Point(12, 43);
            this.lblAmount.Size = new System.Drawing.Size(100, 20);
            this.lblAmount.Text = "Amount:";
            this.amount.Location = new System.Drawing.Point(115, 40);
            this.amount.Size = new System.Drawing.Size(160, 20);
            this.amount.TabIndex = 1;
            this.lblInterval.Location = new System.Drawing.Point(12, 71);
            this.lblInterval.Size = new System.Drawing.Size(100, 20);
            this.lblInterval.Text = "Interval:";
            this.interval.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.interval.Items.AddRange(new object[] { "Daily", "Weekly", "Bi-Weekly", "Half monthly", "Monthly", "Quarterly", "Yearly", "One time" });
            this.interval.Location = new System.Drawing.Point(115, 68);
            this.interval.Size = new System.Drawing.Size(160, 21);
            this.interval.TabIndex = 2;
            this.interval.SelectedIndexChanged += new System.EventHandler(this.interval_SelectedIndexChanged);
            this.lblDueDate.Location = new System.Drawing.Point(12, 99);
            this.lblDueDate.Size = new System.Drawing.Size(100, 20);
            this.lblDueDate.Text = "Due on:";
            this.dueDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dueDate.Location = new System.Drawing.Point(115, 96);
            this.dueDate.Size = new System.Drawing.Size(160, 20);
            this.dueDate.TabIndex = 3;
            this.weekday.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.weekday.Items.AddRange(new object[] { "Sunday", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday" });
            this.weekday.Location = new System.Drawing.Point(115, 96);
            this.weekday.Size = new System.Drawing.Size(160, 21);
            this.weekday.TabIndex = 4;
            this.weekday.Visible = false;
            this.lblType.Location = new System.Drawing.Point(12, 127);
            this.lblType.Size = new System.Drawing.Size(100, 20);
            this.lblType.Text = "Type:";
            this.type.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.type.Items.AddRange(new object[] { "Housing", "Utilities", "Food", "Transportation", "Insurance", "Entertainment", "Other" });
            this.type.Location = new System.Drawing.Point(115, 124);
            this.type.Size = new System.Drawing.Size(160, 21);
            this.type.TabIndex = 5;
            this.creditCard.Location = new System.Drawing.Point(12, 152);
            this.creditCard.Size = new System.Drawing.Size(263, 20);
            this.creditCard.TabIndex = 6;
            this.creditCard.Text = "Charged to credit card";
            this.creditCard.CheckedChanged += new System.EventHandler(this.creditCard_CheckedChanged);
            this.lblCcName.Location = new System.Drawing.Point(12, 181);
            this.lblCcName.Size = new System.Drawing.Size(100, 20);
            this.lblCcName.Text = "Card:";
            this.ccName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ccName.Enabled = false;
            this.ccName.Location = new System.Drawing.Point(115, 178);
            this.ccName.Size = new System.Drawing.Size(160, 21);
            this.ccName.TabIndex = 7;
            this.ok.Location = new System.Drawing.Point(119, 215);
            this.ok.Size = new System.Drawing.Size(75, 23);
            this.ok.TabIndex = 8;
            this.ok.Text = "OK";
            this.ok.Click += new System.EventHandler(this.ok_Click);
            this.cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancel.Location = new System.Drawing.Point(200, 215);
            this.cancel.Size = new System.Drawing.Size(75, 23);
            this.cancel.TabIndex = 9;
            this.cancel.Text = "Cancel";
            this.AcceptButton = this.ok;
            this.CancelButton = this.cancel;
            this.ClientSize = new System.Drawing.Size(290, 250);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.lblName, this.name, this.lblAmount, this.amount, this.lblInterval, this.interval,
                this.lblDueDate, this.dueDate, this.weekday, this.lblType, this.type, this.creditCard, this.lblCcName, this.ccName,
                this.ok, this.cancel });
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Expense";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.TextBox name;
        private System.Windows.Forms.Label lblAmount;
        private System.Windows.Forms.TextBox amount;
        private System.Windows.Forms.Label lblInterval;
        private System.Windows.Forms.ComboBox interval;
        private System.Windows.Forms.Label lblDueDate;
        private System.Windows.Forms.DateTimePicker dueDate;
        private System.Windows.Forms.ComboBox weekday;
        private System.Windows.Forms.Label lblType;
        private System.Windows.Forms.ComboBox type;
        private System.Windows.Forms.CheckBox creditCard;
        private System.Windows.Forms.Label lblCcName;
        private System.Windows.Forms.ComboBox ccName;
        private System.Windows.Forms.Button ok;
        private System.Windows.Forms.Button cancel;
    }
}
