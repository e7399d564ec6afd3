/*
 * Drives Form1's private calculations by reflection and checks them against hand-worked figures:
 * the allocation message and comfort slider, score card grades, interval counts for each
 * recurrence over March and over 10 Mar to 10 Apr 2015, period totals, savings withdrawals and
 * future balances. Each test gets a new Form1 over an empty temporary folder named through
 * DEBTMANAGER_DATA. The DataFolder collection keeps these tests from running beside the other
 * tests that set that variable. Some tests enter data through the form's update handlers and read
 * the resulting grids and labels; others call one calculation with fixed arguments.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Xunit;
using ZedGraph;
using Label = System.Windows.Forms.Label;

namespace DebtManager.Tests
{
    /// <summary>
    /// The rules the summary and the projection rest on: allocation branches, grading, interval
    /// counts and savings withdrawals.
    /// </summary>
    [Collection("DataFolder")]
    public class RulesTests : IDisposable
    {
        /// <summary>
        /// Tuesday 10 March 2015 is the reference date for the interval, period and projection
        /// tests; the period from it runs to 10 April inclusive.
        /// </summary>
        private static readonly DateTime Tue = new DateTime(2015, 3, 10);
        /// <summary>
        /// Two accounts in this order: Checking with 100 at 0 and Savings with 500 at 2. The
        /// withdrawal tests expect Checking to be drained first.
        /// </summary>
        private const string Reserves = "<reserves><asset id='a' balance='100' apr='0'><account>Checking</account></asset>" +
            "<asset id='b' balance='500' apr='2'><account>Savings</account></asset></reserves>";
        private readonly Form1 _form;

        public RulesTests()
        {
            // en-US makes amounts come out as $1,234.00 and makes date offsets such as 1/2/2015
            // read month first.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            // Each test instance gets a folder of its own, so saved settings and finances don't
            // carry from one test to the next.
            string folder = Path.Combine(Path.GetTempPath(), "dm-" + Guid.NewGuid());
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("DEBTMANAGER_DATA", folder);
            Settings settings = new Settings();
            // An empty LoadFile is saved before Form1 is built, so the form is constructed with no
            // finances file named in its settings.
            settings.LoadFile = "";
            settings.Save();
            _form = new Form1();
        }

        public void Dispose()
        {
            _form.Dispose();
            // Clearing the variable stops later code in the process from resolving data into this
            // folder.
            Environment.SetEnvironmentVariable("DEBTMANAGER_DATA", null);
        }

        private T Get<T>(string name)
        {
            return TestUtil.Field<T>(_form, name);
        }

        private object Invoke(string name, int arity, object[] args)
        {
            // Picks the private instance method by name and parameter count. This serves overloads
            // and methods whose arguments are read back afterwards, since MethodInfo.Invoke writes
            // by-reference results into the args array. TestUtil.Call can't match such a method,
            // because a by-reference parameter type isn't assignable from the argument's type.
            // Single throws when no method or more than one matches.
            MethodInfo m = typeof(Form1).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic)
                .Single(x => x.Name == name && x.GetParameters().Length == arity);
            return m.Invoke(_form, args);
        }

        private static XmlNode Expense(string name, string amount, string interval, string due)
        {
            // Builds an expense not charged to any card (creditCard False, empty ccName) with an
            // empty id. dueMonth carries a date or a day name, depending on the interval.
            return Form1Tests.Xml(string.Format("<expense id='' amount='{1}' interval='{2}' dueMonth='{3}' type='Other' creditCard='False'><name>{0}</name><ccName/></expense>",
                name, amount, interval, due));
        }

        private string[] Row(string grid, string first)
        {
            // Single throws unless exactly one row has that first cell, so a duplicate name fails
            // the test instead of picking one.
            DataGridViewRow row = Get<DataGridView>(grid).Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[0].Value == first);
            return row.Cells.Cast<DataGridViewCell>().Select(c => (string)c.Value).ToArray();
        }

        /// <summary>
        /// Each case enters one card, one income and only those items whose amount is above zero;
        /// the yearly expense falls due six months from today. The label must start with the
        /// expected message, and the comfort slider's enabled state must match.
        /// </summary>
        [Theory]
        [InlineData(2000, 500, 0, 0, 0, "Optimum allocation solutions are available.", true)]
        [InlineData(1000, 1000, 0, 0, 500, "Allocation is coming from savings.", true)]
        [InlineData(1000, 1000, 0, 0, 50, "Insufficient savings and income to solve allocation.", false)]
        [InlineData(1000, 0, 900, 0, 0, "Credit card expenses are not being paid in full.", true)]
        [InlineData(1000, 850, 0, 1200, 500, "Solution requires escrow items to be paid from savings.", true)]
        [InlineData(1000, 850, 0, 1200, 0, "Escrow contribution not included in solution.", true)]
        [InlineData(1000, 900, 600, 0, 1000, "Solution required savings withdrawal of $300.00.", true)]
        public void AllocationBranchFollowsIncomeExpensesAndSavings(float income, float rent, float charged, float yearly, float asset, string text, bool enabled)
        {
            // The same card, Visa, is entered in every case so that the charged Shop expense has a
            // card to land on.
            Form1Tests.Enter(_form, "NewDebt_UpdateData", new NewDebtArgs(), Form1Tests.Card("Visa", 1000, 100, 18));
            Form1Tests.Enter(_form, "NewIncome_UpdateData", new NewCreditArgs(), Form1Tests.Income("Salary", income));
            if (rent > 0)
                Form1Tests.Enter(_form, "NewExpense_UpdateData", new NewExpenseArgs(), Form1Tests.ExpenseOn("Rent", rent, ""));
            if (charged > 0)
                Form1Tests.Enter(_form, "NewExpense_UpdateData", new NewExpenseArgs(), Form1Tests.ExpenseOn("Shop", charged, "Visa"));
            if (yearly > 0)
                Form1Tests.Enter(_form, "NewExpense_UpdateData", new NewExpenseArgs(),
                    Expense("Tax", yearly.ToString(), "Yearly", DateTime.Today.AddMonths(6).ToShortDateString()));
            if (asset > 0)
                Form1Tests.Enter(_form, "NewAsset_UpdateData", new NewAssetArgs(), Form1Tests.Asset("Bank", asset, 1));

            // StartsWith is used because the label may carry more text after the message.
            Assert.StartsWith(text, Get<Label>("allocationResults").Text);
            Assert.Equal(enabled, Get<TrackBar>("comfortLevel").Enabled);
        }

        [Theory]
        [InlineData(0f, .15f, .25f, "F |A |A-|C+", "B-", "No savings cushion exists")]
        [InlineData(.5f, .15f, .25f, "F |A |A-|C+", "B-", "Less than one month of cushion exists.")]
        [InlineData(12f, .05f, .03f, "A+|A+|A+|A+", "A+", "Current total ratio is 8%")]
        [InlineData(3f, float.MaxValue, float.MaxValue, "C+|F |F |F ", "D ", "No income exists|No income exists|No income exists")]
        public void ScoreCardGradesEachRowAndTheAverage(float cushion, float debtRatio, float expenseRatio, string grades, string overall, string influence)
        {
            // Grades come from the three ratios alone. With float.MaxValue ratios, the debt,
            // expense and total rows each read No income exists.
            TestUtil.Call(_form, "RenderCurrentScoreCard", cushion, debtRatio, expenseRatio);

            DataGridViewRow[] rows = Get<DataGridView>("currentScoreCard").Rows.Cast<DataGridViewRow>().ToArray();
            Assert.Equal(new[] { "Savings cushion", "Debt ratio", "Expense ratio", "Total ratio" }, rows.Select(r => (string)r.Cells[0].Value));
            // Column 2 holds the grade, padded to two characters (for example "F "). Column 1
            // holds the explanation, which is only checked for containing the phrase; for example,
            // .05 + .03 gives a total ratio of 8%.
            Assert.Equal(grades, string.Join("|", rows.Select(r => (string)r.Cells[2].Value)));
            Assert.Contains(influence, string.Join("|", rows.Select(r => (string)r.Cells[1].Value)));
            Assert.Equal(overall, Get<Label>("lblCurrentGrade").Text);
        }

        // Tuesday 10 Mar 2015: March has 4 Fridays (6..27); 10 Mar to 10 Apr holds 5 (13 Mar..10 Apr).
        [Theory]
        [InlineData("WeeklyIntervalsPerMonth", "Friday", 4)]
        [InlineData("WeeklyInPeriod", "Friday", 5)]
        [InlineData("BiWeeklyIntervalsPerMonth", "1/2/2015", 2)]
        [InlineData("BiWeeklyInPeriod", "1/2/2015", 3)]
        [InlineData("QuarterlyIntervals", "12/5/2014", 1)]
        [InlineData("QuarterlyIntervals", "1/5/2015", 0)]
        [InlineData("QuarterlyInPeriod", "12/5/2014", 0)]
        [InlineData("QuarterlyInPeriod", "12/15/2014", 1)]
        [InlineData("QuarterlyInPeriod", "4/5/2015", 1)]
        [InlineData("AnnualIntervals", "3/20/2010", 1)]
        [InlineData("AnnualIntervals", "4/1/2015", 0)]
        [InlineData("AnnualInPeriod", "3/20/2010", 1)]
        [InlineData("AnnualInPeriod", "4/10/2010", 1)]
        [InlineData("AnnualInPeriod", "3/5/2015", 0)]
        [InlineData("OneTimeInterval", "3/31/2015", 1)]
        [InlineData("OneTimeInterval", "3/31/2014", 0)]
        [InlineData("OneTimeInPeriod", "3/20/2015", 1)]
        public void IntervalCountsFollowTheCalendar(string rule, string offset, int expected)
        {
            // Both ends of 10 Mar to 10 Apr count. Bi-weekly from Friday 2 Jan falls on 13 and 27
            // Mar and on 10 Apr: 2 in March, 3 in the period. Quarterly from 5 Dec falls on 5 Mar,
            // which is 1 in March but 0 in the period; from 15 Dec it falls on 15 Mar, inside the
            // period. A yearly date on 10 Apr counts, one on 5 Mar does not.
            Assert.Equal(expected, (int)TestUtil.Call(_form, rule, offset, Tue));
        }

        [Fact]
        public void WeekdayCountsMatchTheCalendarOnEveryDay()
        {
            // The reference count takes every day from the first date to the second, both
            // included, that isn't a Saturday or Sunday.
            Func<DateTime, DateTime, int> weekdays = (from, to) => Enumerable.Range(0, (to - from).Days + 1)
                .Count(i => from.AddDays(i).DayOfWeek != DayOfWeek.Saturday && from.AddDays(i).DayOfWeek != DayOfWeek.Sunday);
            // Every day of 2015 and 2016, which covers every month length, 29 February and each
            // weekday a month can start on.
            for (DateTime day = new DateTime(2015, 1, 1); day.Year < 2017; day = day.AddDays(1))
            {
                DateTime first = new DateTime(day.Year, day.Month, 1);
                // The period check runs from the day to the same day a month later.
                Assert.Equal(weekdays(day, day.AddMonths(1)), (int)TestUtil.Call(_form, "DailyInPeriod", "", day));
                // The per-month check covers the whole calendar month that holds the day, first to
                // last.
                Assert.Equal(weekdays(first, first.AddMonths(1).AddDays(-1)), (int)TestUtil.Call(_form, "DailyIntervalsPerMonth", "", day));
            }
        }

        [Fact]
        public void PeriodTotalsCountWeeklyItemsAndLeaveYearlyExpensesToEscrow()
        {
            XmlNode income = Form1Tests.Xml("<income>" +
                "<income amount='100' interval='Weekly' dateSource='Friday'/><income amount='1200' interval='Yearly' dateSource='3/20/2010'/></income>");
            // The third argument comes back changed in args[2], so it is passed by reference.
            object[] args = { income.SelectNodes("income"), Tue, 0f };
            // Weekly 100 on five Fridays in the period gives 500, plus the yearly 1200 on 20 Mar:
            // 1700.
            Assert.Equal(1700f, (float)Invoke("TotalPeriodIncome", 3, args));
            // 400 matches the four March Fridays times 100.
            Assert.Equal(400f, (float)args[2]);

            XmlNode expenses = Form1Tests.Xml("<expenses>" + Expense("Lunch", "50", "Weekly", "Friday").OuterXml +
                Expense("Tax", "1200", "Yearly", "3/20/2010").OuterXml + "</expenses>");
            // Weekly 50 over five Fridays in the period gives 250; the yearly 1200 tax adds
            // nothing to the total.
            Assert.Equal(250f, (float)TestUtil.Call(_form, "TotalPeriodExpenses", expenses.SelectNodes("expense"), Tue, ""));
        }

        [Fact]
        public void SavingsPreviewWithdrawsNoMoreThanAsked()
        {
            // With no new-row placeholder, the grid holds only the rows the call adds.
            DataGridView grid = new DataGridView { ColumnCount = 3, AllowUserToAddRows = false };
            // Asking for 300 with 100 in Checking takes 100 from Checking and the remaining 200
            // from Savings, as the third column shows.
            TestUtil.Call(_form, "ComputeSavings", Form1Tests.Xml(Reserves), 300f, 0f, grid);

            Assert.Equal(new[] { "$100.00", "$200.00" }, grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[2].Value));
            grid.Dispose();
        }

        [Fact]
        public void SavingsProjectionDrainsAnAccountToZeroNotBelow()
        {
            // The reserves node as it stands in its document.
            XmlNode assets = Form1Tests.Xml(Reserves);
            // One point list per account name; the keys match the account elements in the
            // reserves.
            Hashtable points = new Hashtable { { "Checking", new PointPairList() }, { "Savings", new PointPairList() } };
            object[] args = { assets, Tue, 300f, 0f, points };
            // The five-argument overload writes back through args, so the balances are read from
            // args[0] afterwards.
            Invoke("ComputeSavings", 5, args);

            float[] balances = ((XmlNode)args[0]).SelectNodes("asset").Cast<XmlNode>().Select(a => float.Parse(a.Attributes["balance"].Value)).ToArray();
            Assert.Equal(0f, balances[0]);
            // Savings first earns one month at 2 (500 × .02 / 12 ≈ 0.83), then gives up 200,
            // leaving about 300.83, which is compared to three decimals.
            Assert.Equal(500f + 500f * .02f / 12f - 200f, balances[1], 3);
            Assert.All(balances, b => Assert.True(b >= 0));
        }

        [Fact]
        public void FutureBalanceOfAZeroAprLoanAndOfAPaidOffCard()
        {
            XmlNode loan = Form1Tests.Loan("Family loan", 1200, 100, 0);
            object[] args = { loan, Tue.AddDays(150), Tue, 0f };
            // The loan entered with 1200 comes back 150 days later with a balance of 700, 500
            // below its start.
            Assert.Equal(700f, float.Parse(((XmlNode)Invoke("ComputeFutureBalance", 4, args)).Attributes["balance"].Value));

            args = new object[] { Form1Tests.Card("Visa", 100, 60, 18), Tue.AddDays(150), Tue, 0f };
            // The card entered with 100 and 60 comes back as null. Its fourth argument, written
            // back through args, holds 60.
            Assert.Null(Invoke("ComputeFutureBalance", 4, args));
            Assert.Equal(60f, (float)args[3]);
        }

        [Fact]
        public void CardNameWithApostropheGetsItsChargedExpenseInItsPayment()
        {
            // The comfort level is set to 100 before any data goes in, so every payment below is
            // computed at that setting.
            Get<TrackBar>("comfortLevel").Value = 100;
            Form1Tests.Enter(_form, "NewDebt_UpdateData", new NewDebtArgs(), Form1Tests.Card("Macy's", 1500, 60, 18));
            Form1Tests.Enter(_form, "NewIncome_UpdateData", new NewCreditArgs(), Form1Tests.Income("Salary", 1000));
            Form1Tests.Enter(_form, "NewExpense_UpdateData", new NewExpenseArgs(), Form1Tests.ExpenseOn("Clothes", 300, "Macy's"));

            // The apostrophe must survive the lookup that links the Clothes expense to Macy's: 300
            // is the charged amount, and $360.00 is that 300 plus 60.
            string[] row = Row("debtPayment", "Macy's");
            Assert.Equal("$300.00", row[1]);
            Assert.Equal("$360.00", row[2]);
        }
    }
}
