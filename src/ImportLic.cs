/*
 * Applies a licence in one of two modes and reports the result through UpdateData. LoadData picks
 * the mode: an empty name asks for a user code, and a path shows that file's text. On OK, a
 * licence file is copied into Refactor.DataFolder and the copy's path is sent. A user code is sent
 * only if LicenseCheck.Accepts it for this machine's code, and it is saved to the settings first.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace DebtManager
{
    /// <summary>
    /// Applies a user code, or places a licence file in the data folder where Refactor.Exists
    /// finds it.
    /// </summary>
    public partial class ImportLic : Form
    {
        public event EventHandler<IOArgs> UpdateData;

        private Settings _settings;
        private string _machineCode;
        private string _fileName = "";

        public ImportLic(Settings settings, string machineCode)
        {
            InitializeComponent();
            _settings = settings;
            _machineCode = machineCode;
            this.machineCode.Text = machineCode;
        }

        /// <summary>
        /// "" asks for a user code; a path shows that licence file.
        /// </summary>
        public void LoadData(string fileName)
        {
            _fileName = fileName;
            // An empty name asks for a code; any other name is treated as a file path and its text
            // is shown.
            bool isFile = fileName.Length > 0;
            lblMachineCode.Visible = !isFile;
            machineCode.Visible = !isFile;
            lblUserCode.Visible = !isFile;
            userCode.Visible = !isFile;
            contents.Visible = isFile;
            if (isFile)
            {
                Text = "Load License";
                prompt.Text = "License file: " + fileName;
                contents.Text = File.ReadAllText(fileName);
            }
            else
            {
                Text = "Apply User Code";
                prompt.Text = "Enter the user code for this machine.";
            }
        }

        private void ok_Click(object sender, EventArgs e)
        {
            IOArgs args = new IOArgs();
            if (_fileName.Length > 0)
            {
                // The copy keeps its file name but moves to the data folder, e.g. "D:\x\app.lic"
                // goes to app.lic inside DataFolder.
                string target = Path.Combine(Refactor.DataFolder, Path.GetFileName(_fileName));
                // Full paths are compared case-insensitively, so a file already in the data folder
                // is not copied onto itself. Overwrite is on, so a licence of the same name is
                // replaced.
                if (!String.Equals(Path.GetFullPath(_fileName), Path.GetFullPath(target), StringComparison.OrdinalIgnoreCase))
                    File.Copy(_fileName, target, true);
                args.Data = target;
            }
            else
            {
                // Spaces around a pasted code are trimmed before the check.
                string code = userCode.Text.Trim();
                if (!LicenseCheck.Accepts(_machineCode, code))
                {
                    MessageBox.Show(this, "The user code is not valid for this machine.", "Input Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // A rejected code leaves the dialog open for another try.
                    return;
                }
                _settings.UserCode = code;
                // The code is stored before the event fires, so the handlers see the saved
                // settings.
                _settings.Save();
                args.Data = code;
            }
            if (UpdateData != null)
                UpdateData(this, args);
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
