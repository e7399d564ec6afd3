/*
 * Collects one expense, checks it and hands it out as an "expense" XML element through the
 * UpdateData event. The constructor fills the card list from each card node's payee text and sets
 * the defaults. LoadData fills the controls from an existing element and keeps its id, so ok_Click
 * writes that id back. The dueMonth attribute holds a weekday name for a Weekly interval and a
 * short date for any other interval, both when read and when written, and
 * interval_SelectedIndexChanged shows only the matching control. ok_Click refuses an empty name,
 * an amount that NewDebt.ParseMoney rejects, or a card charge with no card chosen.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace DebtManager
{
    /// <summary>
    /// Enters or edits one expense. A weekly expense is due on a weekday name, every other
    /// interval on a date. It may be charged to one of the credit cards given.
    /// </summary>
    public partial class NewExpense : Form
    {
        /// <summary>
        /// Elements are created from this private document, so the node handed out belongs to it
        /// and not to the finances document, and a receiver has to import it before inserting it.
        /// </summary>
        private XmlDocument _doc = new XmlDocument();
        /// <summary>
        /// Stays empty for a new expense; LoadData replaces it, so an edited expense is written
        /// back with its own id.
        /// </summary>
        private string _id = "";

        public event EventHandler<NewExpenseArgs> UpdateData;

        public NewExpense(XmlNodeList cards)
        {
            InitializeComponent();
            // DayOfWeek counts from Sunday as 0, so the cast selects today only if the weekday
            // list runs Sunday to Saturday.
            weekday.SelectedIndex = (int)DateTime.Today.DayOfWeek;
            interval.SelectedItem = "Monthly";
            type.SelectedIndex = 0;
            // With no card list, ccName stays empty and the check box below is disabled.
            if (cards != null)
            {
                foreach (XmlNode card in cards)
                {
                    // Each card node needs a payee child, because SelectSingleNode returns null
                    // when there is none.
                    ccName.Items.Add(card.SelectSingleNode("payee").InnerText);
                }
            }
            // No card names means the expense cannot be marked as charged to a card.
            creditCard.Enabled = ccName.Items.Count > 0;
        }

        public void LoadData(XmlNode expense)
        {
            _id = expense.Attributes["id"].Value;
            name.Text = expense.SelectSingleNode("name").InnerText;
            // Reformats the stored number as currency in the current culture, so under en-US "80"
            // is shown as "$80.00", which ok_Click parses again through ParseMoney.
            amount.Text = String.Format("{0:c}", float.Parse(expense.Attributes["amount"].Value));
            // The interval is set first because the check below reads interval.Text to decide how
            // dueMonth is read.
            interval.SelectedItem = expense.Attributes["interval"].Value;
            string dueMonth = expense.Attributes["dueMonth"].Value;
            if (interval.Text == "Weekly")
            {
                weekday.SelectedItem = dueMonth;
            }
            else
            {
                // Parsed in the current culture, which matches the ToShortDateString form that
                // ok_Click writes, for example "2/1/2024" under en-US.
                dueDate.Value = DateTime.Parse(dueMonth);
            }
            type.SelectedItem = expense.Attributes["type"].Value;
            // Only the exact text "True", as written by ok_Click, checks the box.
            creditCard.Checked = expense.Attributes["creditCard"].Value == "True";
            ccName.SelectedItem = expense.SelectSingleNode("ccName").InnerText;
        }

        private void interval_SelectedIndexChanged(object sender, EventArgs e)
        {
            bool weekly = interval.Text == "Weekly";
            weekday.Visible = weekly;
            dueDate.Visible = !weekly;
        }

        private void creditCard_CheckedChanged(object sender, EventArgs e)
        {
            ccName.Enabled = creditCard.Checked;
        }

        private void ok_Click(object sender, EventArgs e)
        {
            float value;
            // Trimming means a name made only of spaces is refused.
            if (name.Text.Trim().Length == 0)
            {
                MessageBox.Show(this, "Please enter the name of the expense.", "Input Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (!NewDebt.ParseMoney(amount.Text, out value))
            {
                MessageBox.Show(this, "The amount is not a valid amount.", "Input Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // A card is required only while the box is checked; an unchecked box ignores the list
            // selection.
            if (creditCard.Checked && ccName.SelectedIndex < 0)
            {
                MessageBox.Show(this, "Please choose the credit card the expense is charged to.", "Input Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            XmlElement expense = _doc.CreateElement("expense");
            expense.SetAttribute("id", _id);
            // Written in the current culture without a currency sign, so "$80.00" becomes "80".
            expense.SetAttribute("amount", value.ToString());
            expense.SetAttribute("interval", interval.Text);
            expense.SetAttribute("dueMonth", interval.Text == "Weekly" ? weekday.Text : dueDate.Value.ToShortDateString());
            expense.SetAttribute("type", type.Text);
            expense.SetAttribute("creditCard", creditCard.Checked ? "True" : "False");
            expense.AppendChild(_doc.CreateElement("name")).InnerText = name.Text.Trim();
            // When the box is not checked the card name is written empty, even if a card is still
            // selected in the list.
            expense.AppendChild(_doc.CreateElement("ccName")).InnerText = creditCard.Checked ? ccName.Text : "";
            // With no subscriber the element is dropped, but the dialog still closes with OK.
            if (UpdateData != null)
            {
                NewExpenseArgs args = new NewExpenseArgs();
                args.Data = expense;
                UpdateData(this, args);
            }
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
