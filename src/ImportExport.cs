/*
 * Confirms an import or export of the finances and does the file work when OK is pressed. LoadData
 * must run first; it sets the mode, the path and the text to write. ok_Click then writes that
 * text, or reads the file and raises UpdateData with its contents. A read or write error shows a
 * message and leaves the dialog open.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace DebtManager
{
    /// <summary>
    /// Confirms an export (writes the finances to a file) or an import (reads a file and hands
    /// its text on through UpdateData).
    /// </summary>
    public partial class ImportExport : Form
    {
        public event EventHandler<IOArgs> UpdateData;

        private bool _export;
        private string _fileName = "";
        private string _data = "";

        public ImportExport()
        {
            InitializeComponent();
        }

        public void LoadData(bool export, string fileName, string data)
        {
            _export = export;
            _fileName = fileName;
            _data = data;
            Text = export ? "Export" : "Import";
            prompt.Text = export ? "Export finances to:" : "Import finances from:";
            file.Text = fileName;
        }

        private void ok_Click(object sender, EventArgs e)
        {
            string text = null;
            try
            {
                // An export writes _data over the file, and an import reads the whole file into
                // text.
                if (_export)
                    File.WriteAllText(_fileName, _data);
                else
                    text = File.ReadAllText(_fileName);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                MessageBox.Show(this, ex.Message, "File Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // An export raises no event; only an import's text goes to the handlers.
            if (!_export && UpdateData != null)
            {
                IOArgs args = new IOArgs();
                args.Data = text;
                // The handlers run before the dialog closes, while it is still the owner of any
                // message they show.
                UpdateData(this, args);
            }
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
