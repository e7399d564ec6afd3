using System;
using System.Windows.Forms;

namespace DebtManager
{
    /// <summary>
    /// Shows this machine's code so that it can be copied.
    /// </summary>
    public partial class MachineCode : Form
    {
        public MachineCode(string code)
        {
            InitializeComponent();
            this.code.Text = code;
        }

        private void ok_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
