/*
 * Drives each entry dialog through its private handlers by reflection with TestUtil, then checks
 * the exact XML raised through UpdateData. Each round trip loads that XML into a fresh dialog and
 * expects the same XML back. Ok binds a Catch to whatever UpdateData event the dialog type
 * declares, and it presses OK inside TestUtil.Modals so that a refusal's message box does not
 * block. The culture is fixed to en-US, so currency, number and date text is predictable.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace DebtManager.Tests
{
    public class DialogTests
    {
        public DialogTests()
        {
            // xUnit builds a new instance for each test, so every test runs under en-US formats
            // such as "$1,234.50" and "3/15/2024".
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
        }

        /// <summary>
        /// On takes NewDebtArgs, and CreateDelegate binds it to each dialog's event only if that
        /// event's argument type is NewDebtArgs or derives from it.
        /// </summary>
        private sealed class Catch
        {
            public XmlNode Node;

            public void On(object sender, NewDebtArgs e)
            {
                // A later raise overwrites the earlier node; Ok makes a new Catch on each call, so
                // one call sees only its own result.
                Node = e.Data;
            }
        }

        // Presses OK and returns the node raised through UpdateData, or null when nothing was raised
        // (a refusal's message box is closed).
        private static XmlNode Ok(Form dialog)
        {
            Catch c = new Catch();
            // Found by name through reflection, so a single helper serves every dialog type.
            EventInfo ev = dialog.GetType().GetEvent("UpdateData");
            ev.AddEventHandler(dialog, Delegate.CreateDelegate(ev.EventHandlerType, c, typeof(Catch).GetMethod("On")));
            // No answer callback is given; the refusal message boxes opened by ok_Click are closed
            // there, as the helper's comment states.
            using (TestUtil.Modals(null))
            {
                TestUtil.Call(dialog, "ok_Click", null, EventArgs.Empty);
            }
            // Stays null when ok_Click refused the input and raised nothing.
            return c.Node;
        }

        // An existing node loaded into a fresh dialog comes back unchanged, id included.
        private static void AssertRoundTrip(XmlNode node, Form fresh)
        {
            // Setting an id proves that LoadData keeps it, since a fresh dialog would otherwise
            // write an empty id.
            node.Attributes["id"].Value = "id1";
            TestUtil.Call(fresh, "LoadData", node);
            // Comparing OuterXml checks attribute order and text as well as values.
            Assert.Equal(node.OuterXml, Ok(fresh).OuterXml);
        }

        private static void Set(Form dialog, string field, string text)
        {
            // Writes through Control.Text, so one helper fills text boxes and combo boxes alike.
            TestUtil.Field<Control>(dialog, field).Text = text;
        }

        [Fact]
        public void DebtWritesEnteredValues()
        {
            NewDebt d = new NewDebt();
            TestUtil.Field<ComboBox>(d, "type").SelectedItem = "Adjustable mortgage";
            Set(d, "payee", "Home bank");
            // Under en-US this parses to 1234.5, and float formatting drops the trailing zero,
            // giving balance="1234.5".
            Set(d, "balance", "$1,234.50");
            Set(d, "minimum", "50");
            Set(d, "apr", "6.5%");
            Set(d, "adjustedAPR", "7%");
            TestUtil.Field<DateTimePicker>(d, "dueDate").Value = new DateTime(2024, 3, 15);
            TestUtil.Field<DateTimePicker>(d, "adjustsDate").Value = new DateTime(2026, 1, 1);
            XmlNode node = Ok(d);
            // An adjustable mortgage writes adjustsDate and adjustedAPR, while limit stays empty
            // because the debt is not a card.
            Assert.Equal("<debt id=\"\" type=\"Adjustable mortgage\" balance=\"1234.5\" min=\"50\" apr=\"6.5\" dueDate=\"3/15/2024\" "
                + "adjustsDate=\"1/1/2026\" adjustedAPR=\"7\" limit=\"\"><payee>Home bank</payee></debt>", node.OuterXml);
            AssertRoundTrip(node, new NewDebt());
        }

        [Fact]
        public void NewCardGetsFirstRowThroughNewRowAndWritesItems()
        {
            NewDebt d = new NewDebt();
            TestUtil.Field<ComboBox>(d, "type").SelectedItem = "Credit card";
            DataGridView items = TestUtil.Field<DataGridView>(d, "items");
            // Choosing Credit card seeds one Purchases row at $0.00 and 0.00%.
            Assert.Equal(1, items.Rows.Count);
            Assert.Equal(new object[] { "Purchases", "$0.00", "0.00%" }, new[] { items.Rows[0].Cells[0].Value, items.Rows[0].Cells[1].Value, items.Rows[0].Cells[2].Value });
            TestUtil.Call(d, "addItem_Click", null, EventArgs.Empty);
            // The added row sits at index 1, right after the seeded row.
            Assert.Equal(1, d.NewRowIndex);
            DataGridViewRow promo = items.Rows[1];
            promo.Cells[0].Value = "Promo purchases";
            promo.Cells[1].Value = "$500.00";
            promo.Cells[3].Value = "6/30/2025";
            promo.Cells[4].Value = "19.99%";
            Set(d, "payee", "Store card");
            Set(d, "minimum", "$25.00");
            Set(d, "apr", "0%");
            Set(d, "limit", "$5,000.00");
            XmlNode node = Ok(d);
            // A card's own balance attribute is empty; its balance is carried by the items.
            Assert.Equal("", node.Attributes["balance"].Value);
            Assert.Equal("5000", node.Attributes["limit"].Value);
            // The Purchases row leaves expirationDate and adjustedAPR empty, while the promo row
            // keeps them, and "$500.00" and "19.99%" are written as 500 and 19.99.
            Assert.Equal("<items><item type=\"Purchases\" balance=\"0\" apr=\"0\" expirationDate=\"\" adjustedAPR=\"\" />"
                + "<item type=\"Promo purchases\" balance=\"500\" apr=\"0\" expirationDate=\"6/30/2025\" adjustedAPR=\"19.99\" /></items>",
                node.SelectSingleNode("items").OuterXml);
            AssertRoundTrip(node, new NewDebt());
        }

        [Fact]
        public void CheckRowOpensPromoCellsOnly()
        {
            NewDebt d = new NewDebt();
            TestUtil.Field<ComboBox>(d, "type").SelectedItem = "Credit card";
            DataGridViewRow row = TestUtil.Field<DataGridView>(d, "items").Rows[0];
            row.Cells[0].Value = "Promo purchases";
            // CheckRow is called directly after each type change to apply the editable cells for
            // that row.
            d.CheckRow(0);
            Assert.False(row.Cells[3].ReadOnly || row.Cells[4].ReadOnly);
            row.Cells[3].Value = "6/30/2025";
            row.Cells[4].Value = "19.99%";
            row.Cells[0].Value = "Cash advance";
            d.CheckRow(0);
            Assert.True(row.Cells[3].ReadOnly && row.Cells[4].ReadOnly);
            // Moving away from a promo type clears the promo cells as well as locking them.
            Assert.Null(row.Cells[3].Value);
            Assert.Null(row.Cells[4].Value);
        }

        [Fact]
        public void DebtRefusesEmptyPayeeAndBadBalance()
        {
            NewDebt d = new NewDebt();
            TestUtil.Field<ComboBox>(d, "type").SelectedItem = "Loan";
            Set(d, "balance", "100");
            Set(d, "minimum", "10");
            Set(d, "apr", "5%");
            // The payee is still empty, so valid numbers alone are refused.
            Assert.Null(Ok(d));
            Set(d, "payee", "Car loan");
            Set(d, "balance", "abc");
            // With a payee present, the text "abc" as a balance is still refused.
            Assert.Null(Ok(d));
            Set(d, "balance", "100");
            // Once the balance is valid the loan is accepted, and it writes an empty adjustsDate.
            Assert.Equal("", Ok(d).Attributes["adjustsDate"].Value);
        }

        [Fact]
        public void IncomeWritesWeekdayForWeekly()
        {
            NewCredit d = new NewCredit();
            Set(d, "source", "Salary");
            Set(d, "amount", "$1,200.00");
            TestUtil.Field<ComboBox>(d, "interval").SelectedItem = "Weekly";
            TestUtil.Field<ComboBox>(d, "weekday").SelectedItem = "Friday";
            XmlNode node = Ok(d);
            // For a weekly interval the dateSource attribute holds the weekday name and not a
            // date.
            Assert.Equal("<income id=\"\" amount=\"1200\" interval=\"Weekly\" dateSource=\"Friday\"><source>Salary</source></income>", node.OuterXml);
            AssertRoundTrip(node, new NewCredit());
        }

        [Fact]
        public void ExpenseChargedToCardNeedsTheCard()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<debts><debt><payee>Store card</payee></debt></debts>");
            // The single debt node supplies "Store card" as the only card name.
            NewExpense d = new NewExpense(doc.SelectNodes("//debt"));
            Set(d, "name", "Groceries");
            Set(d, "amount", "$80.00");
            TestUtil.Field<ComboBox>(d, "interval").SelectedItem = "Quarterly";
            TestUtil.Field<DateTimePicker>(d, "dueDate").Value = new DateTime(2024, 2, 1);
            TestUtil.Field<ComboBox>(d, "type").SelectedItem = "Food";
            TestUtil.Field<CheckBox>(d, "creditCard").Checked = true;
            // The box is checked but no card is chosen yet, so nothing is raised.
            Assert.Null(Ok(d));
            TestUtil.Field<ComboBox>(d, "ccName").SelectedItem = "Store card";
            XmlNode node = Ok(d);
            // The quarterly due date is written as the en-US short date 2/1/2024.
            Assert.Equal("<expense id=\"\" amount=\"80\" interval=\"Quarterly\" dueMonth=\"2/1/2024\" type=\"Food\" creditCard=\"True\">"
                + "<name>Groceries</name><ccName>Store card</ccName></expense>", node.OuterXml);
            // The fresh dialog gets the same card list, because the saved card name can only be
            // selected again if it is in the list.
            AssertRoundTrip(node, new NewExpense(doc.SelectNodes("//debt")));
        }

        [Fact]
        public void AssetWritesEnteredValues()
        {
            NewAsset d = new NewAsset();
            Set(d, "account", "Savings");
            Set(d, "balance", "$2,500.00");
            Set(d, "apr", "1.5%");
            XmlNode node = Ok(d);
            // "$2,500.00" and "1.5%" are written as 2500 and 1.5.
            Assert.Equal("<asset id=\"\" balance=\"2500\" apr=\"1.5\"><account>Savings</account></asset>", node.OuterXml);
            AssertRoundTrip(node, new NewAsset());
        }
    }
}
