namespace DebtManager
{
    partial class NewAsset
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
            this.lblAccount = new System.Windows.Forms.Label();
            this.account = new System.Windows.Forms.TextBox();
            this.lblBalance = new System.Windows.Forms.Label();
            this.balance = new System.Windows.Forms.TextBox();
            this.lblAPR = new System.Windows.Forms.Label();
            this.apr = new System.Windows.Forms.TextBox();
            this.ok = new System.Windows.Forms.Button();
            this.cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.lblAccount.Location = new System.Drawing.Point(12, 15);
            this.lblAccount.Size = new System.Drawing.Size(100, 20);
            this.lblAccount.Text = "Account:";
            this.account.Location = new System.Drawing.Point(115, 12);
            this.account.Size = new System.Drawing.Size(160, 20);
            this.account.TabIndex = 0;
            this.lblBalance.Location = new System.Drawing.Point(12, 43);
            this.lblBalance.Size = new System.Drawing.Size(100, 20);
            this.lblBalance.Text = "Balance:";
            this.balance.Location = new System.Drawing.Point(115, 40);
            this.balance.Size = new System.Drawing.Size(160, 20);
            this.balance.TabIndex = 1;
            this.lblAPR.Location = new System.Drawing.Point(12, 71);
            this.lblAPR.Size = new System.Drawing.Size(100, 20);
            this.lblAPR.Text = "APR:";
            this.apr.Location = new System.Drawing.Point(115, 68);
            this.apr.Size = new System.Drawing.Size(160, 20);
            this.apr.TabIndex = 2;
            this.ok.Location = new System.Drawing.Point(119, 107);
            this.ok.Size = new System.Drawing.Size(75, 23);
            this.ok.TabIndex = 3;
            this.ok.Text = "OK";
            this.ok.Click += new System.EventHandler(this.ok_Click);
            this.cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancel.Location = new System.Drawing.Point(200, 107);
            this.cancel.Size = new System.Drawing.Size(75, 23);
            this.cancel.TabIndex = 4;
            this.cancel.Text = "Cancel";
            this.AcceptButton = this.ok;
            this.CancelButton = this.cancel;
            this.ClientSize = new System.Drawing.Size(290, 142);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.lblAccount, this.account, this.lblBalance, this.balance, this.lblAPR, this.apr,
                this.ok, this.cancel });
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Savings account";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblAccount;
        private System.Windows.Forms.TextBox account;
        private System.Windows.Forms.Label lblBalance;
        private System.Windows.Forms.TextBox balance;
        private System.Windows.Forms.Label lblAPR;
        private System.Windows.Forms.TextBox apr;
        private System.Windows.Forms.Button ok;
        private System.Windows.Forms.Button cancel;
    }
}
