/*
 * Edits one savings account and hands it back as an asset element. LoadData fills the boxes from
 * an existing node and keeps its id; a new asset keeps the empty id. ok_Click checks that the
 * account name is not blank, then parses the balance and the APR. It builds the element in the
 * form's own document and raises UpdateData with it.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace DebtManager
{
    /// <summary>
    /// Enters or edits one savings account.
    /// </summary>
    public partial class NewAsset : Form
    {
        /// <summary>
        /// Owns every element this dialog creates, so receivers import the node into their own
        /// document.
        /// </summary>
        private XmlDocument _doc = new XmlDocument();
        /// <summary>
        /// Stays empty for a new asset, and the empty id is sent on in the element.
        /// </summary>
        private string _id = "";

        public event EventHandler<NewAssetArgs> UpdateData;

        public NewAsset()
        {
            InitializeComponent();
        }

        public void LoadData(XmlNode asset)
        {
            _id = asset.Attributes["id"].Value;
            account.Text = asset.SelectSingleNode("account").InnerText;
            // The balance is shown as currency in the current culture, so the text later read back
            // by ParseMoney may carry a currency sign.
            balance.Text = String.Format("{0:c}", float.Parse(asset.Attributes["balance"].Value));
            // The rate is shown with a percent sign, e.g. "4.5" becomes "4.5%", and ParsePercent
            // reads it back from that form.
            apr.Text = asset.Attributes["apr"].Value + "%";
        }

        private void ok_Click(object sender, EventArgs e)
        {
            float value, rate;
            // A name of only spaces counts as blank and keeps the dialog open.
            if (account.Text.Trim().Length == 0)
            {
                MessageBox.Show(this, "Please enter the account.", "Input Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (!NewDebt.ParseMoney(balance.Text, out value))
            {
                MessageBox.Show(this, "The balance is not a valid amount.", "Input Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (!NewDebt.ParsePercent(apr.Text, out rate))
            {
                MessageBox.Show(this, "The APR is not a valid percentage.", "Input Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            XmlElement asset = _doc.CreateElement("asset");
            asset.SetAttribute("id", _id);
            // The numbers are written with the current culture's formatting.
            asset.SetAttribute("balance", value.ToString());
            asset.SetAttribute("apr", rate.ToString());
            // The account name is stored trimmed, as a child element rather than an attribute.
            asset.AppendChild(_doc.CreateElement("account")).InnerText = account.Text.Trim();
            if (UpdateData != null)
            {
                NewAssetArgs args = new NewAssetArgs();
                args.Data = asset;
                UpdateData(this, args);
            }
            // The dialog closes only after every check has passed and the event has been raised.
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
