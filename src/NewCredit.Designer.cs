namespace DebtManager
{
    partial class NewCredit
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
            this.lblSource = new System.Windows.Forms.Label();
            this.source = new System.Windows.Forms.TextBox();
            this.lblAmount = new System.Windows.Forms.Label();
            this.amount = new System.Windows.Forms.TextBox();
            this.lblInterval = new System.Windows.Forms.Label();
            this.interval = new System.Windows.Forms.ComboBox();
            this.lblDate = new System.Windows.Forms.Label();
            this.date = new System.Windows.Forms.DateTimePicker();
            this.weekday = new System.Windows.Forms.ComboBox();
            this.ok = new System.Windows.Forms.Button();
            this.cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.lblSource.Location = new System.Drawing.Point(12, 15);
            this.lblSource.Size = new System.Drawing.Size(100, 20);
            this.lblSource.Text = "Source:";
            this.source.Location = new System.Drawing.Point(115, 12);
            this.source.Size = new System.Drawing.Size(160, 20);
            this.source.TabIndex = 0;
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
            this.lblDate.Location = new System.Drawing.Point(12, 99);
            this.lblDate.Size = new System.Drawing.Size(100, 20);
            this.lblDate.Text = "Paid on:";
            this.date.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.date.Location = new System.Drawing.Point(115, 96);
            this.date.Size = new System.Drawing.Size(160, 20);
            this.date.TabIndex = 3;
            this.weekday.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.weekday.Items.AddRange(new object[] { "Sunday", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday" });
            this.weekday.Location = new System.Drawing.Point(115, 96);
            this.weekday.Size = new System.Drawing.Size(160, 21);
            this.weekday.TabIndex = 4;
            this.weekday.Visible = false;
            this.ok.Location = new System.Drawing.Point(119, 135);
            this.ok.Size = new System.Drawing.Size(75, 23);
            this.ok.TabIndex = 5;
            this.ok.Text = "OK";
            this.ok.Click += new System.EventHandler(this.ok_Click);
            this.cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancel.Location = new System.Drawing.Point(200, 135);
            this.cancel.Size = new System.Drawing.Size(75, 23);
            this.cancel.TabIndex = 6;
            this.cancel.Text = "Cancel";
            this.AcceptButton = this.ok;
            this.CancelButton = this.cancel;
            this.ClientSize = new System.Drawing.Size(290, 170);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.lblSource, this.source, this.lblAmount, this.amount, this.lblInterval, this.interval,
                this.lblDate, this.date, this.weekday, this.ok, this.cancel });
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Income";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblSource;
        private System.Windows.Forms.TextBox source;
        private System.Windows.Forms.Label lblAmount;
        private System.Windows.Forms.TextBox amount;
        private System.Windows.Forms.Label lblInterval;
        private System.Windows.Forms.ComboBox interval;
        private System.Windows.Forms.Label lblDate;
        private System.Windows.Forms.DateTimePicker date;
        private System.Windows.Forms.ComboBox weekday;
        private System.Windows.Forms.Button ok;
        private System.Windows.Forms.Button cancel;
    }
}
