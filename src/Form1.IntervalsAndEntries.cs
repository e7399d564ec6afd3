/*
 * Turns income, expense, debt and asset entries held as XML nodes into totals for the form, and
 * handles the grid and menu events that open the edit dialogs for those entries. Each total reads
 * an entry's amount and interval attributes and asks a per-interval counter how often the entry
 * recurs, either in today's calendar month or in the window from today to the same day next month.
 * When a dialog raises UpdateData, the handler gives a new entry a GUID id, finds or adds its grid
 * row, fills the cells, and replaces or appends the node in _base. It then adds update and delete
 * menu items keyed by that id, and only after that calls ComputeSummaries and sets _updated.
 */
namespace DebtManager
{
    using System;
    using System.Reflection;
    using System.Windows.Forms;
    using System.Xml;

    public partial class Form1 : Form
    {
        /// <summary>
        /// Counts weekdays (Monday to Friday) from today up to and including the same day next
        /// month. It adds three parts: the days left in the current week, five for each full week,
        /// and the weekdays of the last partial week.
        /// </summary>
        private int DailyInPeriod(string offset, DateTime today)
        {
            int result = 0;
            bool weekday = false;
            int weekdays = 0;
            int fullWeeks = 0;
            int partialWeekDays = 0;
            // The time of day is dropped, so AddMonths and the single-day steps below work on
            // whole calendar days.
            DateTime date = new DateTime(today.Year, today.Month, today.Day);
            DateTime future = date.AddMonths(1);
            // A Saturday moves to Sunday, and the Sunday check that follows then moves it to
            // Monday. Both weekend days therefore start the count on the next Monday, with no
            // leading weekdays added.
            if (date.DayOfWeek == DayOfWeek.Saturday)
            {
                date = date.AddDays(1.0);
                weekday = true;
            }
            if (date.DayOfWeek == DayOfWeek.Sunday)
            {
                date = date.AddDays(1.0);
                weekday = true;
            }
            // For a weekday start, each step forward to Saturday adds one, so today itself is
            // counted. From a Wednesday the steps are Thursday, Friday and Saturday, so weekdays =
            // 3. Two more days then reach the next Monday.
            if (!weekday)
            {
                do
                {
                    date = date.AddDays(1.0);
                    weekdays++;
                }
                while (date.DayOfWeek != DayOfWeek.Saturday);
                date = date.AddDays(2.0);
            }
            // date is the Monday of the first full week. Each 7-day step adds one full week while
            // the next week starts before the week of the same day next month.
            do
            {
                date = date.AddDays(7.0);
                fullWeeks++;
            }
            while (date.AddDays(7.0) <= future);
            // Walks back from the same day next month to the previous Sunday to count the days of
            // the last partial week, of which at most five are weekdays.
            date = future;
            do
            {
                date = date.AddDays(-1.0);
                partialWeekDays++;
            }
            while (date.DayOfWeek != DayOfWeek.Sunday);
            // Example: today is a Wednesday and the same day next month is 30 days later, a
            // Friday. That gives weekdays = 3 and fullWeeks = 3 (the Mondays at +5, +12 and +19
            // days). The walk back from Friday takes 5 steps. Result: 3 + 15 + 5 = 23, the
            // weekdays in the 31 days from today through that Friday.
            result = (weekdays + (fullWeeks * 5)) + Math.Min(partialWeekDays, 5);
            return result;
        }

        /// <summary>
        /// Counts how many times the weekday named by offset occurs in today's calendar month. The
        /// year and day of today are not used, only its month.
        /// </summary>
        private int WeeklyIntervalsPerMonth(string offset, DateTime today)
        {
            DayOfWeek offsetDay = DayOfWeek.Sunday;
            int month = today.Month;
            DateTime date = new DateTime(today.Year, month, 1);
            int count = 1;
            // offset is matched exactly against the names of the DayOfWeek enum fields, such as
            // "Friday". If nothing matches, offsetDay stays Sunday.
            FieldInfo[] infos = typeof(DayOfWeek).GetFields();
            foreach (FieldInfo info in infos)
            {
                if (info.Name == offset)
                {
                    offsetDay = (DayOfWeek)info.GetValue(null);
                }
            }
            // Moves from the 1st of the month to the first day that falls on offsetDay. That day
            // is always in the same month, because it is at most six days later.
            while (date.DayOfWeek != offsetDay)
            {
                date = date.AddDays(1.0);
            }
            // count starts at 1 and gains one for every 7-day step, including the step that leaves
            // the month. The final decrement therefore leaves the number of occurrences. Example:
            // a 31-day month starting on a Monday with offset "Wednesday" gives the days 3, 10,
            // 17, 24 and 31, and the function returns 5.
            do
            {
                date = date.AddDays(7.0);
                count++;
            }
            while (date.Month == month);
            return --count;
        }

        /// <summary>
        /// Counts the occurrences of the weekday named by offset from today through the same day
        /// next month, with both ends included. offset is resolved against the DayOfWeek names in
        /// the same way as in WeeklyIntervalsPerMonth.
        /// </summary>
        private int WeeklyInPeriod(string offset, DateTime today)
        {
            DayOfWeek offsetDay = DayOfWeek.Sunday;
            DateTime date = new DateTime(today.Year, today.Month, today.Day);
            DateTime future = date.AddMonths(1);
            int count = 1;
            FieldInfo[] infos = typeof(DayOfWeek).GetFields();
            foreach (FieldInfo info in infos)
            {
                if (info.Name == offset)
                {
                    offsetDay = (DayOfWeek)info.GetValue(null);
                }
            }
            // The first occurrence can be today itself. It lies at most six days ahead, so it is
            // always inside the window, and the do-while counts it without testing it.
            while (date.DayOfWeek != offsetDay)
            {
                date = date.AddDays(1.0);
            }
            // The loop keeps stepping while date is in today's month, or in the next month on or
            // before future's day. Example: today is day 10, a Wednesday, of a 30-day month, and
            // offset is "Friday". The days counted are 12, 19, 26, then 3 and 10 of next month, so
            // the result is 5.
            do
            {
                date = date.AddDays(7.0);
                count++;
            }
            while ((date.Month == today.Month) || (((date.Month == future.Month) && (date.Day <= future.Day))));
            return --count;
        }

        /// <summary>
        /// Counts the paydays in today's calendar month of a schedule that repeats every 14 days
        /// from the date in offset. offset must be a string that DateTime.Parse accepts.
        /// </summary>
        private int BiWeeklyIntervalsPerMonth(string offset, DateTime today)
        {
            int month = today.Month;
            DateTime date = new DateTime(today.Year, month, 1);
            DateTime offset_date = DateTime.Parse(offset);
            TimeSpan span = date - offset_date;
            int days = span.Days;
            // startup is the number of 14-day steps from offset_date to the first payday on or
            // after the 1st of the month. Example: offset 5 days before the 1st gives days = 5 and
            // ceil(5/14) = 1, so the first payday is day 10. For an offset 20 days after the 1st,
            // days = -20 and ceil(-1.43) = -1, which gives day 7. Either way the first payday lies
            // within the first 14 days of the month.
            int startup = (int)Math.Ceiling(days / 14f);
            int count = 1;
            date = offset_date.AddDays(startup * 14);
            // The first payday is in the month, so it is counted without a test. With days 10 and
            // 24 in a 30-day month the steps go 24 and then 38, which is out of the month, and the
            // function returns 2.
            do
            {
                date = date.AddDays(14.0);
                count++;
            }
            while (date.Month == month);
            return --count;
        }

        /// <summary>
        /// Counts the 14-day paydays from the offset schedule that fall between today and the same
        /// day next month, using the same stepping as BiWeeklyIntervalsPerMonth.
        /// </summary>
        private int BiWeeklyInPeriod(string offset, DateTime today)
        {
            DateTime date = new DateTime(today.Year, today.Month, today.Day);
            DateTime future = date.AddMonths(1);
            DateTime offset_date = DateTime.Parse(offset);
            // Here the span is taken from today, including its time of day. TimeSpan.Days
            // truncates toward zero, so partial days drop out. Example: a payday 20 days ago gives
            // startup = ceil(20/14) = 2, so the first payday is today + 8. The next one, today +
            // 22, is inside the window, and today + 36 is past it, so the result is 2.
            TimeSpan span = today - offset_date;
            int days = span.Days;
            int startup = (int)Math.Ceiling(days / 14f);
            int count = 1;
            date = offset_date.AddDays(startup * 14);
            do
            {
                date = date.AddDays(14.0);
                count++;
            }
            while ((date.Month == today.Month) || (((date.Month == future.Month) && (date.Day <= future.Day))));
            return --count;
        }

        /// <summary>
        /// Returns 1 when today's month differs from the month of the offset date by a multiple of
        /// 3, and 0 otherwise. Both the year and the day of the month are ignored.
        /// </summary>
        private int QuarterlyIntervals(string offset, DateTime today)
        {
            int month = today.Month;
            DateTime date = new DateTime(today.Year, month, 1);
            DateTime offset_date = DateTime.Parse(offset);
            // Example: an offset in month 2 and today in month 11 give 9, so the result is 1.
            // Today in month 12 gives 10, so the result is 0.
            int dif = Math.Abs((date.Month - offset_date.Month));
            if (dif % 3 != 0)
            {
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// Returns 1 when a quarterly date of offset falls in the rest of this month from today
        /// onward, or in next month up to the same day as today.
        /// </summary>
        private int QuarterlyInPeriod(string offset, DateTime today)
        {
            DateTime future = new DateTime(today.Year, today.Month, today.Day);
            future = future.AddMonths(1);
            DateTime offset_date = DateTime.Parse(offset);
            // Example: today is day 20 of month 4 and the offset is day 15 of month 2. Next month
            // is 5, and |5 - 2| = 3 with 15 <= 20, so the result is 1. With an offset day of 25,
            // the first test fails, and |4 - 2| = 2 fails the second, so the result is 0.
            int dif = Math.Abs((future.Month - offset_date.Month));
            if (((dif % 3 == 0) && (offset_date.Day <= future.Day)) || ((Math.Abs(today.Month - offset_date.Month) % 3 == 0) && (offset_date.Day >= today.Day)))
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Returns 1 only when the offset date's month equals today's month, whatever its year or
        /// day.
        /// </summary>
        private int AnnualIntervals(string offset, DateTime today)
        {
            int month = today.Month;
            DateTime date = new DateTime(today.Year, month, 1);
            DateTime offset_date = DateTime.Parse(offset);
            if (date.Month != offset_date.Month)
            {
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// Returns 1 when the yearly offset date, ignoring its year, falls on or after today's day
        /// in this month, or on or before today's day in next month. Example: today is day 28 of
        /// month 6 and the offset is day 3 of month 7, which gives 1.
        /// </summary>
        private int AnnualInPeriod(string offset, DateTime today)
        {
            DateTime future = new DateTime(today.Year, today.Month, today.Day);
            future = future.AddMonths(1);
            DateTime offset_date = DateTime.Parse(offset);
            if (((today.Month == offset_date.Month) && (offset_date.Day >= today.Day)) || ((future.Month == offset_date.Month) && (offset_date.Day <= future.Day)))
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Returns 1 only when the offset date falls in the same month and year as today.
        /// </summary>
        private int OneTimeInterval(string offset, DateTime today)
        {
            int month = today.Month;
            DateTime date = new DateTime(today.Year, month, 1);
            DateTime offset_date = DateTime.Parse(offset);
            if ((date.Month != offset_date.Month) || (date.Year != offset_date.Year))
            {
                return 0;
            }
            return 1;
        }

        private int OneTimeInPeriod(string offset, DateTime today)
        {
            DateTime future = new DateTime(today.Year, today.Month, today.Day);
            future = future.AddMonths(1);
            DateTime offset_date = DateTime.Parse(offset);
            // span.Days truncates, so an offset earlier on the same day gives 0 and goes to the
            // else branch. Only an offset a full day or more in the past takes the first branch.
            TimeSpan span = today - offset_date;
            // For an offset at least a day in the past, future lies later still, so future -
            // offset_date is positive and this path ends in 0.
            if (span.Days > 0)
            {
                span = future - offset_date;
                if (span.Days <= 0)
                {
                    return 1;
                }
            }
            else
            {
                span = future - offset_date;
                // Reached when offset is today or later: 1 when it is no later than the same day
                // next month.
                if (span.Days >= 0)
                {
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Sums count times amount over all income nodes for today's calendar month. Each node
        /// needs amount, interval and, for date-based intervals, dateSource attributes.
        /// </summary>
        private float TotalMonthlyIncome(XmlNodeList incomeItems, DateTime today, ref float minIncome)
        {
            float result = 0f;
            // minIncome is reset here and returned through ref. It accumulates the fixed weights
            // 20, 4 and 2 times the amount for Daily, Weekly and Bi-Weekly entries only.
            minIncome = 0f;
            foreach (XmlNode income in incomeItems)
            {
                float count = 0f;
                float minWeight = 0f;
                float val = float.Parse(income.Attributes["amount"].Value);
                string interval = income.Attributes["interval"].Value;
                // An interval string that matches no case leaves count and minWeight at 0, so that
                // entry adds nothing to either total. Half monthly and Monthly use fixed counts of
                // 2 and 1, whatever the date.
                switch (interval)
                {
                    case "Daily":
                        count = this.DailyIntervalsPerMonth(income.Attributes["dateSource"].Value, today);
                        minWeight = 20f;
                        break;

                    case "Weekly":
                        count = this.WeeklyIntervalsPerMonth(income.Attributes["dateSource"].Value, today);
                        minWeight = 4f;
                        break;

                    case "Bi-Weekly":
                        count = this.BiWeeklyIntervalsPerMonth(income.Attributes["dateSource"].Value, today);
                        minWeight = 2f;
                        break;

                    case "Half monthly":
                        count = 2f;
                        break;

                    case "Monthly":
                        count = 1f;
                        break;

                    case "Quarterly":
                        count = this.QuarterlyIntervals(income.Attributes["dateSource"].Value, today);
                        break;

                    case "Yearly":
                        count = this.AnnualIntervals(income.Attributes["dateSource"].Value, today);
                        break;

                    case "One time":
                        count = this.OneTimeInterval(income.Attributes["dateSource"].Value, today);
                        break;
                }
                // Example: a Weekly entry of 100 in a month with five of its weekday adds 500 to
                // the result and 400 to minIncome.
                result += count * val;
                minIncome += minWeight * val;
            }
            return result;
        }

        /// <summary>
        /// Same as TotalMonthlyIncome, except the counts cover today through the same day next
        /// month, using the InPeriod counters. The fixed Half monthly and Monthly counts and the
        /// minIncome weights are unchanged.
        /// </summary>
        private float TotalPeriodIncome(XmlNodeList incomeItems, DateTime today, ref float minIncome)
        {
            float result = 0f;
            minIncome = 0f;
            foreach (XmlNode income in incomeItems)
            {
                float count = 0f;
                float minWeight = 0f;
                float val = float.Parse(income.Attributes["amount"].Value);
                string interval = income.Attributes["interval"].Value;
                switch (interval)
                {
                    case "Daily":
                        count = this.DailyInPeriod(income.Attributes["dateSource"].Value, today);
                        minWeight = 20f;
                        break;

                    case "Weekly":
                        count = this.WeeklyInPeriod(income.Attributes["dateSource"].Value, today);
                        minWeight = 4f;
                        break;

                    case "Bi-Weekly":
                        count = this.BiWeeklyInPeriod(income.Attributes["dateSource"].Value, today);
                        minWeight = 2f;
                        break;

                    case "Half monthly":
                        count = 2f;
                        break;

                    case "Monthly":
                        count = 1f;
                        break;

                    case "Quarterly":
                        count = this.QuarterlyInPeriod(income.Attributes["dateSource"].Value, today);
                        break;

                    case "Yearly":
                        count = this.AnnualInPeriod(income.Attributes["dateSource"].Value, today);
                        break;

                    case "One time":
                        count = this.OneTimeInPeriod(income.Attributes["dateSource"].Value, today);
                        break;
                }
                result += count * val;
                minIncome += minWeight * val;
            }
            return result;
        }

        /// <summary>
        /// Sums the balance attribute of every asset node. A node whose balance is an empty string
        /// is skipped, and its apr is then not read.
        /// </summary>
        private float TotalAssets(XmlNodeList assets)
        {
            float totalAssets = 0f;
            foreach (XmlNode asset in assets)
            {
                string txt = asset.Attributes["balance"].Value;
                if (txt.Length > 0)
                {
                    float balance = float.Parse(txt);
                    float interest = float.Parse(asset.Attributes["apr"].Value) / 100f;
                    totalAssets += balance;
                }
            }
            return totalAssets;
        }

        /// <summary>
        /// Sums debt balances. A debt with a non-empty balance attribute counts that value alone.
        /// Otherwise the non-empty balances of its items/item children are added.
        /// </summary>
        private float TotalDebt(XmlNodeList debt)
        {
            float totalDebt = 0f;
            foreach (XmlNode debtItem in debt)
            {
                string txt = debtItem.Attributes["balance"].Value;
                if (txt.Length > 0)
                {
                    float val = float.Parse(txt);
                    totalDebt += val;
                    // Skipping to the next debt here keeps a debt's item balances from being added
                    // on top of its own balance.
                    continue;
                }
                XmlNodeList debtBreakdown = debtItem.SelectNodes("./items/item");
                foreach (XmlNode item in debtBreakdown)
                {
                    txt = item.Attributes["balance"].Value;
                    if (txt.Length > 0)
                    {
                        float val = float.Parse(txt);
                        totalDebt += val;
                    }
                }
            }
            return totalDebt;
        }

        /// <summary>
        /// Totals recurring expenses for today's calendar month, using the dueMonth attribute as
        /// the offset. An empty key includes every expense. A non-empty key includes only the first
        /// expense whose ccName text equals key, and the loop stops there.
        /// </summary>
        private float TotalMonthlyExpenses(XmlNodeList expenses, DateTime today, string key)
        {
            float result = 0f;
            foreach (XmlNode expense in expenses)
            {
                if ((key.Length == 0) || ((key.Length > 0) && (expense.SelectSingleNode("ccName").InnerText == key)))
                {
                    float w = 0f;
                    float val = float.Parse(expense.Attributes["amount"].Value);
                    string interval = expense.Attributes["interval"].Value;
                    string offset = expense.Attributes["dueMonth"].Value;
                    // Quarterly, Yearly and any other interval leave w at 0 here. Those intervals
                    // are totalled by TotalMonthlyEscrowExpenses.
                    switch (interval)
                    {
                        case "Daily":
                            w = this.DailyIntervalsPerMonth(offset, today);
                            break;

                        case "Weekly":
                            w = this.WeeklyIntervalsPerMonth(offset, today);
                            break;

                        case "Bi-Weekly":
                            w = this.BiWeeklyIntervalsPerMonth(offset, today);
                            break;

                        case "Half monthly":
                            w = 2f;
                            break;

                        case "Monthly":
                            w = 1f;
                            break;
                    }
                    result += w * val;
                    // With a key, the total comes from the first matching expense only, so any
                    // later expense with the same ccName is ignored.
                    if (key.Length > 0)
                    {
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Same filtering and interval handling as TotalMonthlyExpenses, but counted from today
        /// through the same day next month.
        /// </summary>
        private float TotalPeriodExpenses(XmlNodeList expenses, DateTime today, string key)
        {
            float result = 0f;
            foreach (XmlNode expense in expenses)
            {
                if ((key.Length == 0) || ((key.Length > 0) && (expense.SelectSingleNode("ccName").InnerText == key)))
                {
                    float w = 0f;
                    float val = float.Parse(expense.Attributes["amount"].Value);
                    string interval = expense.Attributes["interval"].Value;
                    string offset = expense.Attributes["dueMonth"].Value;
                    switch (interval)
                    {
                        case "Daily":
                            w = this.DailyInPeriod(offset, today);
                            break;

                        case "Weekly":
                            w = this.WeeklyInPeriod(offset, today);
                            break;

                        case "Bi-Weekly":
                            w = this.BiWeeklyInPeriod(offset, today);
                            break;

                        case "Half monthly":
                            w = 2f;
                            break;

                        case "Monthly":
                            w = 1f;
                            break;
                    }
                    result += w * val;
                    if (key.Length > 0)
                    {
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Handles only Quarterly and Yearly expenses. It returns the sum of amount times 0.25 for
        /// Quarterly and times 0.08333334, 1/12 as a float, for Yearly. For example, a Yearly
        /// amount of 1200 adds 100.
        /// </summary>
        private float TotalMonthlyEscrowExpenses(XmlNodeList expenses, DateTime today, ref float currentMonthValue)
        {
            float intervalValue = 0f;
            int month = today.Month;
            foreach (XmlNode expense in expenses)
            {
                float w = 0f;
                bool monthly = false;
                float val = float.Parse(expense.Attributes["amount"].Value);
                string offset = expense.Attributes["dueMonth"].Value;
                string interval = expense.Attributes["interval"].Value;
                switch (interval)
                {
                    case "Quarterly":
                        {
                            DateTime offset_date = DateTime.Parse(offset);
                            int num = offset_date.Month;
                            // C# keeps the sign of a remainder, but only zero is tested, so no
                            // Math.Abs is needed. Example: month 2 with a due month of 11 gives -9
                            // % 3 = 0, so the expense is due.
                            if (((month - num) % 3) == 0)
                            {
                                monthly = true;
                            }
                            w = 0.25f;
                            break;
                        }
                    case "Yearly":
                        if (DateTime.Parse(offset).Month == month)
                        {
                            monthly = true;
                        }
                        w = 0.08333334f;
                        break;
                }
                if (w > 0f)
                {
                    if (monthly)
                    {
                        // currentMonthValue is only added to and never reset here, so the caller
                        // sets its starting value. It gains the full amount of each expense due in
                        // today's month.
                        currentMonthValue += val;
                    }
                    intervalValue += w * val;
                }
            }
            return intervalValue;
        }

        /// <summary>
        /// Same weights as TotalMonthlyEscrowExpenses. An expense counts as due when
        /// QuarterlyInPeriod or AnnualInPeriod finds its date between today and the same day next
        /// month.
        /// </summary>
        private float TotalPeriodEscrowExpenses(XmlNodeList expenses, DateTime today, ref float currentMonthValue)
        {
            float intervalValue = 0f;
            foreach (XmlNode expense in expenses)
            {
                float w = 0f;
                bool monthly = false;
                float val = float.Parse(expense.Attributes["amount"].Value);
                string offset = expense.Attributes["dueMonth"].Value;
                string interval = expense.Attributes["interval"].Value;
                switch (interval)
                {
                    case "Quarterly":
                        if (this.QuarterlyInPeriod(offset, today) == 1)
                        {
                            monthly = true;
                        }
                        w = 0.25f;
                        break;

                    case "Yearly":
                        if (this.AnnualInPeriod(offset, today) == 1)
                        {
                            monthly = true;
                        }
                        w = 0.08333334f;
                        break;
                }
                if (w > 0f)
                {
                    if (monthly)
                    {
                        currentMonthValue += val;
                    }
                    intervalValue += w * val;
                }
            }
            return intervalValue;
        }

        private void debtList_RowHeaderMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            this.UpdateDebt(this, e);
        }

        private void debtList_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            this.UpdateDebt(this, e);
        }

        /// <summary>
        /// Edits the debt in the grid's current row. Cell 0 holds the entry id. Afterward it clears
        /// the selection and disables the update and remove controls. With no current row, it shows
        /// an error message instead.
        /// </summary>
        private void UpdateDebt(object sender, EventArgs e)
        {
            DataGridViewRow selected = this.debtList.CurrentRow;
            if (selected != null)
            {
                string key = selected.Cells[0].FormattedValue.ToString();
                this.UpdateDebt(key);
                this.debtList.ClearSelection();
                this.updateDebtItem.Enabled = false;
                this.removeDebt.Enabled = false;
            }
            else
            {
                MessageBox.Show(this, "You must select a row before updating it", "Input Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// The clicked menu item's Name holds the id of the debt to delete.
        /// </summary>
        private void DeleteMenuDebt(object sender, EventArgs e)
        {
            ToolStripItem item = (ToolStripItem)sender;
            this.DeleteDebt(item.Name);
        }

        private void UpdateMenuDebt(object sender, EventArgs e)
        {
            ToolStripItem item = (ToolStripItem)sender;
            this.UpdateDebt(item.Name);
        }

        /// <summary>
        /// Looks up the debt node by its id attribute and loads it into a NewDebt dialog, which is
        /// shown modally. The id is placed inside quotes in the XPath.
        /// </summary>
        private void UpdateDebt(string uid)
        {
            NewDebt dialog = new NewDebt();
            dialog.UpdateData += new EventHandler<NewDebtArgs>(this.NewDebt_UpdateData);
            XmlNode debt = this._base.Node("./finances/debts/debt[@id='" + uid + "']");
            dialog.LoadData(debt);
            dialog.ShowDialog(this);
            // A form shown with ShowDialog is hidden, not disposed, when it closes, so it is
            // disposed here.
            dialog.Dispose();
        }

        private void AddIncome(object sender, EventArgs e)
        {
            NewCredit dialog = new NewCredit();
            dialog.UpdateData += new EventHandler<NewCreditArgs>(this.NewIncome_UpdateData);
            dialog.ShowDialog(this);
            dialog.Dispose();
        }

        /// <summary>
        /// Receives the income node from the NewCredit dialog, for both new and edited entries. The
        /// node must carry an id attribute, which is empty for a new entry.
        /// </summary>
        private void NewIncome_UpdateData(object sender, EventArgs e)
        {
            XmlNode credit = ((NewCreditArgs)e).Data;
            int index = 0;
            string uid = credit.Attributes["id"].Value;
            // A new entry gets a fresh grid row and a GUID written into its id attribute before
            // the row lookup. No existing row matches that GUID, so index stays on the new row.
            if (uid.Length == 0)
            {
                index = this.incomeList.Rows.Add();
                uid = Guid.NewGuid().ToString();
                credit.Attributes["id"].Value = uid;
            }
            // For an existing entry, index starts at 0 and is moved to the row whose cell 0 equals
            // the id.
            this.FindRow(this.incomeList.Rows, uid, ref index);
            this.AddUpdateCreditListItem(this.incomeList.Rows[index], credit, uid);
            // ComputeSummaries is called only after the row and the document have been updated.
            this.ComputeSummaries();
            this._updated = true;
        }

        private void incomeList_RowHeaderMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            this.UpdateIncome(this, e);
        }

        private void incomeList_CellContentDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            this.UpdateIncome(this, e);
        }

        private void UpdateIncome(object sender, EventArgs e)
        {
            DataGridViewRow selected = this.incomeList.CurrentRow;
            if (selected != null)
            {
                string key = selected.Cells[0].FormattedValue.ToString();
                this.UpdateIncome(key);
                this.incomeList.ClearSelection();
                this.updateIncomeItem.Enabled = false;
                this.removeIncome.Enabled = false;
            }
            else
            {
                MessageBox.Show(this, "You must select a row before updating it", "Input Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private void DeleteMenuIncome(object sender, EventArgs e)
        {
            ToolStripItem item = (ToolStripItem)sender;
            this.DeleteIncome(item.Name);
        }

        private void UpdateMenuIncome(object sender, EventArgs e)
        {
            ToolStripItem item = (ToolStripItem)sender;
            this.UpdateIncome(item.Name);
        }

        private void UpdateIncome(string uid)
        {
            NewCredit credit = new NewCredit();
            credit.UpdateData += new EventHandler<NewCreditArgs>(this.NewIncome_UpdateData);
            XmlNode income = this._base.Node("//income/income[@id='" + uid + "']");
            credit.LoadData(income);
            credit.ShowDialog(this);
            credit.Dispose();
        }

        /// <summary>
        /// Writes the id, source text, formatted amount and interval into the row. It then places
        /// the entry in _base under //income, replacing the node with the same id or appending a
        /// new one, and makes sure the update and delete menus each hold one item for this id.
        /// </summary>
        private void AddUpdateCreditListItem(DataGridViewRow row, XmlNode credit, string uid)
        {
            row.Cells[0].Value = uid;
            string txt = credit.SelectSingleNode("source").InnerText;
            row.Cells[1].Value = txt;
            row.Cells[2].Value = this.CurrencyFormat(credit.Attributes["amount"].Value);
            row.Cells[3].Value = credit.Attributes["interval"].Value;
            // The node passed to AppendChild or ReplaceChild is the one returned by DeepImport,
            // not the dialog's own node.
            XmlNode node = this._base.Node("//income/income[@id = '" + uid + "']");
            if (node == null)
            {
                node = this._base.Node("//income");
                node.AppendChild(this._base.DeepImport(credit));
            }
            else
            {
                XmlNode income = this._base.Node("//income");
                income.ReplaceChild(this._base.DeepImport(credit), node);
            }
            // Menu items are keyed by Name = uid, so editing an existing entry again does not add
            // a duplicate. An existing item keeps its earlier Text.
            if (!this.updateIncomeToolStripMenuItem.DropDownItems.ContainsKey(uid))
            {
                ToolStripItem item = new ToolStripMenuItem();
                item.Text = txt;
                item.Name = uid;
                item.Click += new EventHandler(this.UpdateMenuIncome);
                this.updateIncomeToolStripMenuItem.DropDownItems.Add(item);
            }
            this.updateIncomeToolStripMenuItem.Enabled = true;
            if (!this.deleteIncomeToolStripMenuItem.DropDownItems.ContainsKey(uid))
            {
                ToolStripItem item = new ToolStripMenuItem();
                item.Text = txt;
                item.Name = uid;
                item.Click += new EventHandler(this.DeleteMenuIncome);
                this.deleteIncomeToolStripMenuItem.DropDownItems.Add(item);
            }
            this.deleteIncomeToolStripMenuItem.Enabled = true;
        }

        private void AddExpenses(object sender, EventArgs e)
        {
            // The dialog receives only debts that have at least one items/item child, selected by
            // the XPath count test.
            NewExpense dialog = new NewExpense(this._base.Nodes("./finances/debts/debt[count(items/item) > 0]"));
            dialog.UpdateData += new EventHandler<NewExpenseArgs>(this.NewExpense_UpdateData);
            dialog.ShowDialog(this);
            dialog.Dispose();
        }

        /// <summary>
        /// Follows the same new-id, row lookup and summary sequence as NewIncome_UpdateData, but
        /// for the expense grid.
        /// </summary>
        private void NewExpense_UpdateData(object sender, EventArgs e)
        {
            XmlNode expense = ((NewExpenseArgs)e).Data;
            int index = 0;
            string uid = expense.Attributes["id"].Value;
            if (uid.Length == 0)
            {
                index = this.expenseList.Rows.Add();
                uid = Guid.NewGuid().ToString();
                expense.Attributes["id"].Value = uid;
            }
            this.FindRow(this.expenseList.Rows, uid, ref index);
            this.AddUpdateExpenseListItem(this.expenseList.Rows[index], expense, uid);
            this.ComputeSummaries();
            this._updated = true;
        }

        /// <summary>
        /// Same as AddUpdateCreditListItem for expenses. The cells take the name, formatted amount,
        /// type and interval, and the node goes under //expenses.
        /// </summary>
        private void AddUpdateExpenseListItem(DataGridViewRow row, XmlNode expense, string uid)
        {
            row.Cells[0].Value = uid;
            string txt = expense.SelectSingleNode("name").InnerText;
            row.Cells[1].Value = txt;
            row.Cells[2].Value = this.CurrencyFormat(expense.Attributes["amount"].Value);
            row.Cells[3].Value = expense.Attributes["type"].Value;
            row.Cells[4].Value = expense.Attributes["interval"].Value;
            XmlNode node = this._base.Node("//expenses/expense[@id = '" + uid + "']");
            if (node == null)
            {
                node = this._base.Node("//expenses");
                node.AppendChild(this._base.DeepImport(expense));
            }
            else
            {
                XmlNode expenses = this._base.Node("//expenses");
                expenses.ReplaceChild(this._base.DeepImport(expense), node);
            }
            if (!this.updateExpenseToolStripMenuItem.DropDownItems.ContainsKey(uid))
            {
                ToolStripItem item = new ToolStripMenuItem();
                item.Text = txt;
                item.Name = uid;
                item.Click += new EventHandler(this.UpdateMenuExpense);
                this.updateExpenseToolStripMenuItem.DropDownItems.Add(item);
            }
            this.updateExpenseToolStripMenuItem.Enabled = true;
            if (!this.deleteExpenseToolStripMenuItem.DropDownItems.ContainsKey(uid))
            {
                ToolStripItem item = new ToolStripMenuItem();
                item.Text = txt;
                item.Name = uid;
                item.Click += new EventHandler(this.DeleteMenuExpense);
                this.deleteExpenseToolStripMenuItem.DropDownItems.Add(item);
            }
            this.deleteExpenseToolStripMenuItem.Enabled = true;
        }

        private void expenseList_RowHeaderMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            this.UpdateExpense(this, e);
        }

        private void expenseList_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            this.UpdateExpense(this, e);
        }

        /// <summary>
        /// Same flow as UpdateDebt(object, EventArgs), applied to the expense grid.
        /// </summary>
        private void UpdateExpense(object sender, EventArgs e)
        {
            DataGridViewRow selected = this.expenseList.CurrentRow;
            if (selected != null)
            {
                string key = selected.Cells[0].FormattedValue.ToString();
                this.UpdateExpense(key);
                this.expenseList.ClearSelection();
                this.updateExpenseItem.Enabled = false;
                this.removeExpense.Enabled = false;
            }
            else
            {
                MessageBox.Show(this, "You must select a row before updating it", "Input Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private void DeleteMenuExpense(object sender, EventArgs e)
        {
            ToolStripItem item = (ToolStripItem)sender;
            this.DeleteExpense(item.Name);
        }

        private void UpdateMenuExpense(object sender, EventArgs e)
        {
            ToolStripItem item = (ToolStripItem)sender;
            this.UpdateExpense(item.Name);
        }

        /// <summary>
        /// Builds the dialog with the same debt selection as AddExpenses, then loads the expense
        /// found by its id.
        /// </summary>
        private void UpdateExpense(string uid)
        {
            NewExpense dialog = new NewExpense(this._base.Nodes("./finances/debts/debt[count(items/item) > 0]"));
            dialog.UpdateData += new EventHandler<NewExpenseArgs>(this.NewExpense_UpdateData);
            XmlNode expense = this._base.Node("//expenses/expense[@id='" + uid + "']");
            dialog.LoadData(expense);
            dialog.ShowDialog(this);
            dialog.Dispose();
        }

        private void AddAssets(object sender, EventArgs e)
        {
            NewAsset dialog = new NewAsset();
            dialog.UpdateData += new EventHandler<NewAssetArgs>(this.NewAsset_UpdateData);
            dialog.ShowDialog(this);
            dialog.Dispose();
        }

        /// <summary>
        /// Follows the same new-id, row lookup and summary sequence as NewIncome_UpdateData, but
        /// for the asset grid.
        /// </summary>
        private void NewAsset_UpdateData(object sender, EventArgs e)
        {
            XmlNode asset = ((NewAssetArgs)e).Data;
            int index = 0;
            string uid = asset.Attributes["id"].Value;
            if (uid.Length == 0)
            {
                index = this.assetList.Rows.Add();
                uid = Guid.NewGuid().ToString();
                asset.Attributes["id"].Value = uid;
            }
            this.FindRow(this.assetList.Rows, uid, ref index);
            this.AddUpdateAssetListItem(this.assetList.Rows[index], asset, uid);
            this.ComputeSummaries();
            this._updated = true;
        }

        /// <summary>
        /// Same as AddUpdateCreditListItem for assets. The cells take the account text, formatted
        /// balance and apr, and the node goes under //reserves.
        /// </summary>
        private void AddUpdateAssetListItem(DataGridViewRow row, XmlNode asset, string uid)
        {
            row.Cells[0].Value = uid;
            string txt = asset.SelectSingleNode("account").InnerText;
            row.Cells[1].Value = txt;
            row.Cells[2].Value = this.CurrencyFormat(asset.Attributes["balance"].Value);
            // The apr text is shown with a percent sign appended. For example, "4.5" becomes
            // "4.5%".
            row.Cells[3].Value = ("" + asset.Attributes["apr"].Value) + "%";
            XmlNode node = this._base.Node("//reserves/asset[@id = '" + uid + "']");
            if (node == null)
            {
                node = this._base.Node("//reserves");
                node.AppendChild(this._base.DeepImport(asset));
            }
            else
            {
                XmlNode reserves = this._base.Node("//reserves");
                reserves.ReplaceChild(this._base.DeepImport(asset), node);
            }
            if (!this.updateAssetToolStripMenuItem.DropDownItems.ContainsKey(uid))
            {
                ToolStripItem item = new ToolStripMenuItem();
                item.Text = txt;
                item.Name = uid;
                item.Click += new EventHandler(this.UpdateMenuAsset);
                this.updateAssetToolStripMenuItem.DropDownItems.Add(item);
            }
            this.updateAssetToolStripMenuItem.Enabled = true;
            if (!this.deleteAssetToolStripMenuItem.DropDownItems.ContainsKey(uid))
            {
                ToolStripItem item = new ToolStripMenuItem();
                item.Text = txt;
                item.Name = uid;
                item.Click += new EventHandler(this.DeleteMenuAsset);
                this.deleteAssetToolStripMenuItem.DropDownItems.Add(item);
            }
            this.deleteAssetToolStripMenuItem.Enabled = true;
        }

        private void assetList_RowHeaderMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            this.UpdateAsset(this, e);
        }

        private void assetList_CellContentDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            this.UpdateAsset(this, e);
        }

        private void UpdateAsset(object sender, EventArgs e)
        {
            DataGridViewRow selected = this.assetList.CurrentRow;
            if (selected != null)
            {
                string key = selected.Cells[0].FormattedValue.ToString();
                this.UpdateAsset(key);
                this.assetList.ClearSelection();
                this.updateAssetItem.Enabled = false;
                this.removeAsset.Enabled = false;
            }
            else
            {
                MessageBox.Show(this, "You must select a row before updating it", "Input Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private void DeleteMenuAsset(object sender, EventArgs e)
        {
            ToolStripItem item = (ToolStripItem)sender;
            this.DeleteAsset(item.Name);
        }

        private void UpdateMenuAsset(object sender, EventArgs e)
        {
            ToolStripItem item = (ToolStripItem)sender;
            this.UpdateAsset(item.Name);
        }

        /// <summary>
        /// Loads the asset found by its id under //reserves into a NewAsset dialog, shows it
        /// modally, then disposes it.
        /// </summary>
        private void UpdateAsset(string uid)
        {
            NewAsset dialog = new NewAsset();
            dialog.UpdateData += new EventHandler<NewAssetArgs>(this.NewAsset_UpdateData);
            XmlNode asset = this._base.Node("//reserves/asset[@id='" + uid + "']");
            dialog.LoadData(asset);
            dialog.ShowDialog(this);
            dialog.Dispose();
        }

        /// <summary>
        /// Scans the rows in order and sets index to the first row whose cell 0 text equals uid.
        /// When no row matches, index keeps the value the caller passed in.
        /// </summary>
        private void FindRow(DataGridViewRowCollection rows, string uid, ref int index)
        {
            foreach (DataGridViewRow row in rows)
            {
                if (row.Cells[0].FormattedValue.ToString() == uid)
                {
                    index = row.Index;
                    break;
                }
            }
        }
    }
}
