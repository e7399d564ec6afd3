/*
 * Edits one income as XML. LoadData fills the controls from an existing income node. OK checks the
 * fields, builds a new income element, passes it to any UpdateData subscribers and closes with
 * DialogResult.OK. The interval decides whether the date is shown and saved as a weekday name or
 * as a short date.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace DebtManager
{
    /// <summary>
    /// Enters or edits one income. A weekly income is dated by its weekday name, every other
    /// interval by a date.
    /// </summary>
    public partial class NewCredit : Form
    {
        /// <summary>
        /// Owns every element OK builds, so the element in UpdateData's args has this document as
        /// its owner.
        /// </summary>
        private XmlDocument _doc = new XmlDocument();
        private string _id = "";

        public event EventHandler<NewCreditArgs> UpdateData;

        public NewCredit()
        {
            InitializeComponent();
            // The weekday items run Sunday to Saturday, the same order as DayOfWeek, so the enum's
            // number is the matching index.
            weekday.SelectedIndex = (int)DateTime.Today.DayOfWeek;
            interval.SelectedItem = "Monthly";
        }

        public void LoadData(XmlNode income)
        {
            _id = income.Attributes["id"].Value;
            source.Text = income.SelectSingleNode("source").InnerText;
            // The stored number is reformatted as currency, such as 1234.5 becoming $1,234.50
            // under en-US, which ParseMoney in OK accepts back.
            amount.Text = String.Format("{0:c}", float.Parse(income.Attributes["amount"].Value));
            interval.SelectedItem = income.Attributes["interval"].Value;
            string dateSource = income.Attributes["dateSource"].Value;
            if (interval.Text == "Weekly")
            {
                weekday.SelectedItem = dateSource;
            }
            else
            {
                date.Value = DateTime.Parse(dateSource);
            }
        }

        private void interval_SelectedIndexChanged(object sender, EventArgs e)
        {
            bool weekly = interval.Text == "Weekly";
            weekday.Visible = weekly;
            date.Visible = !weekly;
        }

        private void ok_Click(object sender, EventArgs e)
        {
            float value;
            if (source.Text.Trim().Length == 0)
            {
                MessageBox.Show(this, "Please enter the source of the income.", "Input Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (!NewDebt.ParseMoney(amount.Text, out value))
            {
                MessageBox.Show(this, "The amount is not a valid amount.", "Input Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            XmlElement income = _doc.CreateElement("income");
            income.SetAttribute("id", _id);
            income.SetAttribute("amount", value.ToString());
            income.SetAttribute("interval", interval.Text);
            // Mirrors LoadData: a weekly income stores a name such as Friday, and any other
            // interval stores a short date that DateTime.Parse reads back.
            income.SetAttribute("dateSource", interval.Text == "Weekly" ? weekday.Text : date.Value.ToShortDateString());
            income.AppendChild(_doc.CreateElement("source")).InnerText = source.Text.Trim();
            if (UpdateData != null)
            {
                NewCreditArgs args = new NewCreditArgs();
                args.Data = income;
                UpdateData(this, args);
            }
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
