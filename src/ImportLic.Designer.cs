namespace DebtManager
{
    partial class ImportLic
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
            this.prompt = new System.Windows.Forms.Label();
            this.lblMachineCode = new System.Windows.Forms.Label();
            this.machineCode = new System.Windows.Forms.TextBox();
            this.lblUserCode = new System.Windows.Forms.Label();
            this.userCode = new System.Windows.Forms.TextBox();
            this.contents = new System.Windows.Forms.TextBox();
            this.ok = new System.Windows.Forms.Button();
            this.cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // prompt
            // 
            this.prompt.AutoSize = true;
            this.prompt.Location = new System.Drawing.Point(12, 12);
            this.prompt.Name = "prompt";
            this.prompt.Size = new System.Drawing.Size(180, 13);
            this.prompt.TabIndex = 0;
            this.prompt.Text = "Enter the user code for this machine.";
            // 
            // lblMachineCode
            // 
            this.lblMachineCode.AutoSize = true;
            this.lblMachineCode.Location = new System.Drawing.Point(12, 40);
            this.lblMachineCode.Name = "lblMachineCode";
            this.lblMachineCode.Size = new System.Drawing.Size(77, 13);
            this.lblMachineCode.TabIndex = 1;
            this.lblMachineCode.Text = "Machine code:";
            // 
            // machineCode
            // 
            this.machineCode.Location = new System.Drawing.Point(100, 37);
            this.machineCode.Name = "machineCode";
            this.machineCode.ReadOnly = true;
            this.machineCode.Size = new System.Drawing.Size(272, 20);
            this.machineCode.TabIndex = 2;
            // 
            // lblUserCode
            // 
            this.lblUserCode.AutoSize = true;
            this.lblUserCode.Location = new System.Drawing.Point(12, 66);
            this.lblUserCode.Name = "lblUserCode";
            this.lblUserCode.Size = new System.Drawing.Size(59, 13);
            this.lblUserCode.TabIndex = 3;
            this.lblUserCode.Text = "User code:";
            // 
            // userCode
            // 
            this.userCode.Location = new System.Drawing.Point(100, 63);
            this.userCode.Name = "userCode";
            this.userCode.Size = new System.Drawing.Size(272, 20);
            this.userCode.TabIndex = 4;
            // 
            // contents
            // 
            this.contents.Location = new System.Drawing.Point(12, 37);
            this.contents.Multiline = true;
            this.contents.Name = "contents";
            this.contents.ReadOnly = true;
            this.contents.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.contents.Size = new System.Drawing.Size(360, 120);
            this.contents.TabIndex = 5;
            this.contents.Visible = false;
            // 
            // ok
            // 
            this.ok.Location = new System.Drawing.Point(216, 170);
            this.ok.Name = "ok";
            this.ok.Size = new System.Drawing.Size(75, 23);
            this.ok.TabIndex = 6;
            this.ok.Text = "OK";
            this.ok.UseVisualStyleBackColor = true;
            this.ok.Click += new System.EventHandler(this.ok_Click);
            // 
            // cancel
            // 
            this.cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancel.Location = new System.Drawing.Point(297, 170);
            this.cancel.Name = "cancel";
            this.cancel.Size = new System.Drawing.Size(75, 23);
            this.cancel.TabIndex = 7;
            this.cancel.Text = "Cancel";
            this.cancel.UseVisualStyleBackColor = true;
            // 
            // ImportLic
            // 
            this.AcceptButton = this.ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancel;
            this.ClientSize = new System.Drawing.Size(384, 205);
            this.Controls.Add(this.prompt);
            this.Controls.Add(this.lblMachineCode);
            this.Controls.Add(this.machineCode);
            this.Controls.Add(this.lblUserCode);
            this.Controls.Add(this.userCode);
            this.Controls.Add(this.contents);
            this.Controls.Add(this.ok);
            this.Controls.Add(this.cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ImportLic";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Apply User Code";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label prompt;
        private System.Windows.Forms.Label lblMachineCode;
        private System.Windows.Forms.TextBox machineCode;
        private System.Windows.Forms.Label lblUserCode;
        private System.Windows.Forms.TextBox userCode;
        private System.Windows.Forms.TextBox contents;
        private System.Windows.Forms.Button ok;
        private System.Windows.Forms.Button cancel;
    }
}
