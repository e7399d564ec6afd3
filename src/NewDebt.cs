/*
 * Edits one debt as XML, with the type combo deciding which fields are enabled. Item rows are
 * requested by raising AddRow, which the constructor wires to a DebtListNewRowActions instance,
 * and the new row is then found through NewRowIndex. LoadData turns stored numbers into currency
 * and percent text. OK parses them back, stops at the first invalid field with a message box,
 * builds a debt element with an items list for cards and passes it to UpdateData subscribers.
 * Attributes that do not apply to the type are written empty, and LoadData's helpers turn them
 * back into empty text.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;

namespace DebtManager
{
    /// <summary>
    /// Enters or edits one debt. A credit card keeps its balance in the item rows; every other
    /// type keeps it in the balance field and has no items.
    /// </summary>
    public partial class NewDebt : Form
    {
        private const string CreditCard = "Credit card";
        private const string Adjustable = "Adjustable mortgage";
        private const string Promo = "Promo purchases";

        private XmlDocument _doc = new XmlDocument();
        private string _id = "";
        private DebtListNewRowActions _rowActions = new DebtListNewRowActions();

        public event EventHandler<NewDebtArgs> UpdateData;

        /// <summary>
        /// Raised with this dialog as sender when the items grid wants a new row.
        /// </summary>
        public event EventHandler<DebtListArgs> AddRow;

        public NewDebt()
        {
            InitializeComponent();
            // Subscribed before the type is set, because selecting Credit card on the next line
            // raises AddRow and would find no handler otherwise.
            AddRow += _rowActions.NewRow;
            // Index 0 is Credit card, so type_SelectedIndexChanged enables the card fields and
            // asks for a first item row.
            type.SelectedIndex = 0;
        }

        /// <summary>
        /// The index of the row DebtListNewRowActions added last.
        /// </summary>
        public int NewRowIndex { get; set; }

        /// <summary>
        /// Only a Promo purchases row has an expiration date and an adjusted APR; other rows keep
        /// those cells read-only and empty.
        /// </summary>
        public void CheckRow(int row)
        {
            DataGridViewRow r = items.Rows[row];
            bool promo = Promo.Equals(r.Cells[0].Value);
            // Cells 3 and 4 are the Promo expires and Adjusted APR columns. Clearing them drops
            // promo values left behind when a row's type changes away from Promo purchases.
            r.Cells[3].ReadOnly = !promo;
            r.Cells[4].ReadOnly = !promo;
            if (!promo)
            {
                r.Cells[3].Value = null;
                r.Cells[4].Value = null;
            }
        }

        public void LoadData(XmlNode debt)
        {
            _id = debt.Attributes["id"].Value;
            payee.Text = debt.SelectSingleNode("payee").InnerText;
            balance.Text = Money(debt.Attributes["balance"].Value);
            minimum.Text = Money(debt.Attributes["min"].Value);
            apr.Text = Percent(debt.Attributes["apr"].Value);
            dueDate.Value = DateTime.Parse(debt.Attributes["dueDate"].Value);
            limit.Text = Money(debt.Attributes["limit"].Value);
            // Non-adjustable debts store this empty, and DateTime.Parse would throw on it, so the
            // picker keeps its current value.
            if (debt.Attributes["adjustsDate"].Value.Length > 0)
            {
                adjustsDate.Value = DateTime.Parse(debt.Attributes["adjustsDate"].Value);
            }
            adjustedAPR.Text = Percent(debt.Attributes["adjustedAPR"].Value);
            // Removes any row already present, such as one requested when the constructor selected
            // Credit card, so the loaded items are not preceded by an empty row.
            items.Rows.Clear();
            foreach (XmlNode item in debt.SelectNodes("./items/item"))
            {
                // The cells below are written to NewRowIndex, so this relies on the AddRow handler
                // having set it to the row it added.
                OnAddRow();
                DataGridViewRow r = items.Rows[NewRowIndex];
                r.Cells[0].Value = item.Attributes["type"].Value;
                r.Cells[1].Value = Money(item.Attributes["balance"].Value);
                r.Cells[2].Value = Percent(item.Attributes["apr"].Value);
                // Runs before the promo cells are filled: it makes them writable for a promo row,
                // and for any other row it would clear them.
                CheckRow(NewRowIndex);
                if (Promo.Equals(r.Cells[0].Value))
                {
                    r.Cells[3].Value = item.Attributes["expirationDate"].Value;
                    r.Cells[4].Value = Percent(item.Attributes["adjustedAPR"].Value);
                }
            }
            // Set after the items so that, if this raises type_SelectedIndexChanged for a card,
            // the handler sees the loaded rows and does not ask for another.
            type.SelectedItem = debt.Attributes["type"].Value;
        }

        private static string Money(string number)
        {
            // An empty value stays empty; otherwise "250" becomes currency text such as $250.00
            // under en-US.
            return number.Length == 0 ? "" : String.Format("{0:c}", float.Parse(number));
        }

        private static string Percent(string number)
        {
            return number.Length == 0 ? "" : number + "%";
        }

        internal static bool ParseMoney(object text, out float value)
        {
            // Currency style accepts the symbol and group separators that Money adds, so
            // "$1,234.50" gives 1234.5 under en-US. A null cell value becomes an empty string and
            // fails.
            return float.TryParse(Convert.ToString(text), NumberStyles.Currency, CultureInfo.CurrentCulture, out value);
        }

        internal static bool ParsePercent(object text, out float value)
        {
            // Trims spaces and any trailing percent signs, so " 19.99% " gives 19.99.
            return float.TryParse(Convert.ToString(text).Trim().TrimEnd('%'), out value);
        }

        private void OnAddRow()
        {
            if (AddRow != null)
            {
                AddRow(this, new DebtListArgs(-1, items));
            }
        }

        private void type_SelectedIndexChanged(object sender, EventArgs e)
        {
            bool card = type.Text == CreditCard;
            bool adjustable = type.Text == Adjustable;
            balance.Enabled = !card;
            limit.Enabled = card;
            items.Enabled = card;
            addItem.Enabled = card;
            adjustsDate.Enabled = adjustable;
            adjustedAPR.Enabled = adjustable;
            if (card && items.Rows.Count == 0)
            {
                OnAddRow();
            }
        }

        private void addItem_Click(object sender, EventArgs e)
        {
            OnAddRow();
        }

        private void items_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // A combo cell commits only when the user leaves it. Committing at once raises
            // CellValueChanged as soon as a type is picked, so CheckRow updates the row
            // immediately.
            if (items.IsCurrentCellDirty && items.CurrentCell.ColumnIndex == 0)
            {
                items.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        private void items_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Only the type column changes which cells are editable. RowIndex is negative for the
            // header row.
            if (e.ColumnIndex == 0 && e.RowIndex >= 0)
            {
                CheckRow(e.RowIndex);
            }
        }

        private void Refuse(string message)
        {
            MessageBox.Show(this, message, "Input Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void ok_Click(object sender, EventArgs e)
        {
            bool card = type.Text == CreditCard;
            bool adjustable = type.Text == Adjustable;
            // bal, lim and adjusted start at 0 because they are parsed only for some types and
            // must be assigned. min and rate are always set through their out parameters.
            float bal = 0, min, rate, lim = 0, adjusted = 0;
            if (payee.Text.Trim().Length == 0)
            {
                Refuse("Please enter the payee.");
                return;
            }
            if (!card && !ParseMoney(balance.Text, out bal))
            {
                Refuse("The balance is not a valid amount.");
                return;
            }
            if (!ParseMoney(minimum.Text, out min))
            {
                Refuse("The minimum payment is not a valid amount.");
                return;
            }
            if (!ParsePercent(apr.Text, out rate))
            {
                Refuse("The APR is not a valid percentage.");
                return;
            }
            if (card && !ParseMoney(limit.Text, out lim))
            {
                Refuse("The credit limit is not a valid amount.");
                return;
            }
            if (adjustable && !ParsePercent(adjustedAPR.Text, out adjusted))
            {
                Refuse("The adjusted APR is not a valid percentage.");
                return;
            }
            if (card && items.Rows.Count == 0)
            {
                Refuse("A credit card needs at least one item.");
                return;
            }

            XmlElement debt = _doc.CreateElement("debt");
            debt.SetAttribute("id", _id);
            debt.SetAttribute("type", type.Text);
            debt.SetAttribute("balance", card ? "" : bal.ToString());
            debt.SetAttribute("min", min.ToString());
            debt.SetAttribute("apr", rate.ToString());
            debt.SetAttribute("dueDate", dueDate.Value.ToShortDateString());
            debt.SetAttribute("adjustsDate", adjustable ? adjustsDate.Value.ToShortDateString() : "");
            debt.SetAttribute("adjustedAPR", adjustable ? adjusted.ToString() : "");
            debt.SetAttribute("limit", card ? lim.ToString() : "");
            debt.AppendChild(_doc.CreateElement("payee")).InnerText = payee.Text.Trim();
            if (card)
            {
                XmlNode list = debt.AppendChild(_doc.CreateElement("items"));
                foreach (DataGridViewRow r in items.Rows)
                {
                    XmlElement item = _doc.CreateElement("item");
                    bool promo = Promo.Equals(r.Cells[0].Value);
                    float itemBalance, itemApr, itemAdjusted = 0;
                    DateTime expiration = DateTime.MinValue;
                    // Short-circuiting skips the date and adjusted APR checks for non-promo rows.
                    // A promo row needs a parseable date in cell 3 and a percent in cell 4.
                    if (!ParseMoney(r.Cells[1].Value, out itemBalance) || !ParsePercent(r.Cells[2].Value, out itemApr)
                        || (promo && (!DateTime.TryParse(Convert.ToString(r.Cells[3].Value), out expiration)
                                      || !ParsePercent(r.Cells[4].Value, out itemAdjusted))))
                    {
                        // The row numbers shown start at 1. Returning here drops the half-built
                        // element and leaves the dialog open.
                        Refuse("Item " + (r.Index + 1) + " holds a value that is not valid.");
                        return;
                    }
                    item.SetAttribute("type", Convert.ToString(r.Cells[0].Value));
                    item.SetAttribute("balance", itemBalance.ToString());
                    item.SetAttribute("apr", itemApr.ToString());
                    item.SetAttribute("expirationDate", promo ? expiration.ToShortDateString() : "");
                    item.SetAttribute("adjustedAPR", promo ? itemAdjusted.ToString() : "");
                    list.AppendChild(item);
                }
            }

            if (UpdateData != null)
            {
                NewDebtArgs args = new NewDebtArgs();
                args.Data = debt;
                UpdateData(this, args);
            }
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
