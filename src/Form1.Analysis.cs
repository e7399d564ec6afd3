/*
 * Projects a month-by-month debt payoff for the analysis view and draws the results.
 * RenderAnalysisCharts clones the debt and asset XML, then calls ComputeMonthlySummaryGraph once
 * per month, for at most 100 months, passing the same clones, point lists and counters each time
 * so each month starts from the balances the previous month left behind.
 * ComputeMonthlySummaryGraph sets the month's income against expenses, minimum payments and
 * escrow, and when income runs short it falls back on skipped escrow, credit-card balance growth
 * or savings withdrawals. It then applies payments and records balances, warnings and errors.
 * After the loop the four problem counters become graded rows in scoreCard plus one overall
 * letter, and the collected points are drawn as curves and issue bars on debtChart and
 * creditChart.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using ZedGraph;

namespace DebtManager
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Runs the whole analysis and repaints both charts and the score card. The caller's debts
        /// and assets nodes are only read and cloned, so the simulation never alters them. Payee
        /// and account names become the keys of the point tables, so each must be unique:
        /// Hashtable.Add throws on a duplicate key.
        /// </summary>
        private void RenderAnalysisCharts(XmlNode debts, XmlNode assets, XmlNodeList incomeItems, XmlNodeList expenseItems, XmlNodeList creditCardExpenseItems, DateTime today)
        {
            GraphPane pane = debtChart.GraphPane;
            ClearAnalysisCharts();

            ///////////////////////////////////////////////////////////////////////
            //
            // Create analysis table and related computation
            //
            ///////////////////////////////////////////////////////////////////////

            XmlNode simDebts = debts.CloneNode(true);
            // The clones are the simulation state: ComputeMonthlySummaryGraph changes balances on
            // them and removes debts from them, and it can replace simDebts outright through its
            // ref parameter.
            XmlNode simAssets = assets.CloneNode(true);
            // Each table maps a payee or account name to the PointPairList of that name's balance
            // over time. The keys must match the names the monthly step looks up, or its casts
            // yield null.
            Hashtable debtPoints = new Hashtable();
            Hashtable creditPoints = new Hashtable();
            // Cushion targets and issue markers. The monthly step adds one point per simulated
            // month to sixMonth and oneYear, and one point to errorMonths or warningMonths only
            // for months that had a problem.
            PointPairList sixMonth = new PointPairList();
            PointPairList oneYear = new PointPairList();
            PointPairList errorMonths = new PointPairList();
            PointPairList warningMonths = new PointPairList();

            pane = debtChart.GraphPane;

            PointPairList points;
            string name;
            // Builds an empty series for every debt up front, so the monthly step can append to it
            // by payee without first checking that it exists.
            foreach (XmlNode debt in debts.SelectNodes("./debt"))
            {
                points = new PointPairList();
                name = debt.SelectSingleNode("payee").InnerText;
                debtPoints.Add(name, points);
            }

            foreach (XmlNode asset in assets.SelectNodes("./asset"))
            {
                points = new PointPairList();
                name = asset.SelectSingleNode("account").InnerText;
                creditPoints.Add(name, points);
            }

            // Problem counters filled by the monthly step. Each later becomes one graded row of
            // the score card.
            int noSolutionMonths = 0;
            int withdrawalMonths = 0;
            int insufficientIncomeMonths = 0;
            int noEscrowMonths = 0;

            // Hard cap on the projection, so debts that never reach zero still end after 100
            // months.
            int maxMonths = 100;
            int month = 0;
            int paidCreditCards = 0;

            for (; month < maxMonths; month++)
            {
                // Stops once no debts remain, or once every remaining debt is a credit card the
                // previous month paid off. Those cards stay in the list only to carry their
                // recurring charges, so simulating further would add nothing. paidCreditCards
                // comes from the latest month only.
                if (simDebts.ChildNodes.Count == 0 || simDebts.ChildNodes.Count > 0 && simDebts.ChildNodes.Count == paidCreditCards)
                {
                    break;
                }
                
                // Month 0 is the month of today, so the first point is plotted at the current
                // month.
                DateTime monthToCompute = today.AddMonths(month);
                ComputeMonthlySummaryGraph(monthToCompute, ref simDebts, ref simAssets, ref incomeItems, ref expenseItems, ref creditCardExpenseItems, ref debtPoints, ref creditPoints, ref sixMonth, ref oneYear, ref noSolutionMonths, ref withdrawalMonths, ref insufficientIncomeMonths, ref noEscrowMonths, ref errorMonths, ref warningMonths, out paidCreditCards);
            }
            // month is now the number of months simulated, the "of {1}" total shown in the score
            // card messages.

            ///////////////////////////////////////////////////////////////////////
            //
            // Construct Credit Score
            //
            ///////////////////////////////////////////////////////////////////////

            scoreCard.Rows.Clear();
            // The score card is built only when at least one debt existed at the start. Otherwise
            // it stays empty and lblGrade is left as it was.
            if(debtPoints.Count > 0)
            {
                DataGridViewCellStyle style = new DataGridViewCellStyle();
                style.Font = new Font(this.scoreCard.Font, FontStyle.Bold);
                style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                this.scoreCard.Columns[2].DefaultCellStyle = style;
                // Index 0 is the best grade. Each row's penalty is added to gpa, and the overall
                // grade is looked up in this same array by the average penalty, so the array needs
                // at least 11 entries.
                string[] grades = {"A+", "A ", "A-", "B+", "B ", "B-", "C+", "C ", "C-", "D ", "F "};

                string grade = "N/A";
                string fmt = "";
                string cItem = "";

                // Sum of per-row penalties. A row with 0 to 8 problem months adds that count, and
                // 9 or more adds 10, so each row contributes between 0 and 10.
                float gpa = 0;

                Color color = Color.Black;
                cItem = "Ability to pay";
                // Months where neither income, escrow, growth of credit-card balances nor savings
                // could cover the obligations. The count picks the grade directly: 0 gives A+, 8
                // gives C-, and 9 or more gives F.
                switch (noSolutionMonths)
                {
                    case 0:
                        grade = grades[0];
                        color = Color.DarkGreen;
                        fmt = "Solutions found for all months.";
                        break;
                    case 1:
                        grade = grades[1];
                        color = Color.DarkGoldenrod;
                        fmt = "No solution found for one month.";
                        gpa += noSolutionMonths;
                        break;
                    case 2:
                        grade = grades[2];
                        color = Color.DarkGoldenrod;
                        fmt = string.Format("No solution found for {0} months of {1}.", noSolutionMonths, month);
                        gpa += noSolutionMonths;
                        break;
                    case 3:
                        grade = grades[3];
                        color = Color.DarkGoldenrod;
                        fmt = string.Format("No solution found for {0} months of {1}.", noSolutionMonths, month);
                        gpa += noSolutionMonths;
                        break;
                    case 4:
                        grade = grades[4];
                        color = Color.DarkGoldenrod;
                        fmt = string.Format("No solution found for {0} months of {1}.", noSolutionMonths, month);
                        gpa += noSolutionMonths;
                        break;
                    case 5:
                        grade = grades[5];
                        color = Color.DarkRed;
                        fmt = string.Format("No solution found for {0} months of {1}.", noSolutionMonths, month);
                        gpa += noSolutionMonths;
                        break;
                    case 6:
                        grade = grades[6];
                        color = Color.DarkRed;
                        fmt = string.Format("No solution found for {0} months of {1}.", noSolutionMonths, month);
                        gpa += noSolutionMonths;
                        break;
                    case 7:
                        grade = grades[7];
                        color = Color.DarkRed;
                        fmt = string.Format("No solution found for {0} months of {1}.", noSolutionMonths, month);
                        gpa += noSolutionMonths;
                        break;
                    case 8:
                        grade = grades[8];
                        color = Color.DarkRed;
                        fmt = string.Format("No solution found for {0} months of {1}.", noSolutionMonths, month);
                        gpa += noSolutionMonths;
                        break;
                    default:
                        grade = "F ";
                        color = Color.DarkRed;
                        fmt = string.Format("No solution found for {0} months of {1}.", noSolutionMonths, month);
                        // Nine or more months cost the full 10 points instead of the count, which
                        // keeps the average within the grades array.
                        gpa += 10;
                        break;
                }

                // Every category is written the same way: label, explanation and a coloured grade
                // in column 2, which the style set above makes bold and centred.
                int row = scoreCard.Rows.Add();
                DataGridViewRow report = scoreCard.Rows[row];
                report.Cells[0].Value = cItem;
                report.Cells[1].Value = fmt;
                report.Cells[2].Value = grade;
                report.Cells[2].Style.ForeColor = color;

                // Months where a savings withdrawal was needed. Colours are more lenient here than
                // for unsolved months: up to two months stay green.
                color = Color.Black;
                cItem = "Solution uses savings";
                switch (withdrawalMonths)
                {
                    case 0:
                        grade = grades[0];
                        color = Color.DarkGreen;
                        fmt = "Income is sufficient to cover all payments.";
                        break;
                    case 1:
                        grade = grades[1];
                        color = Color.DarkGreen;
                        fmt = "Savings was required to solve for a single month.";
                        gpa += withdrawalMonths;
                        break;
                    case 2:
                        grade = grades[2];
                        color = Color.DarkGreen;
                        fmt = string.Format("Solution required withdrawals from savings for {0} months.", withdrawalMonths);
                        gpa += withdrawalMonths;
                        break;
                    case 3:
                        grade = grades[3];
                        color = Color.DarkGoldenrod;
                        fmt = string.Format("Solution required withdrawals from savings for {0} months.", withdrawalMonths);
                        gpa += withdrawalMonths;
                        break;
                    case 4:
                        grade = grades[4];
                        color = Color.DarkGoldenrod;
                        fmt = string.Format("Solution required withdrawals from savings for {0} months.", withdrawalMonths);
                        gpa += withdrawalMonths;
                        break;
                    case 5:
                        grade = grades[5];
                        color = Color.DarkRed;
                        fmt = string.Format("Solution required withdrawals from savings for {0} months.", withdrawalMonths);
                        gpa += withdrawalMonths;
                        break;
                    case 6:
                        grade = grades[6];
                        color = Color.DarkRed;
                        fmt = string.Format("Solution required withdrawals from savings for {0} months.", withdrawalMonths);
                        gpa += withdrawalMonths;
                        break;
                    case 7:
                        grade = grades[7];
                        color = Color.DarkRed;
                        fmt = string.Format("Solution required withdrawals from savings for {0} months.", withdrawalMonths);
                        gpa += withdrawalMonths;
                        break;
                    case 8:
                        grade = grades[8];
                        color = Color.DarkRed;
                        fmt = string.Format("Solution required withdrawals from savings for {0} months.", withdrawalMonths);
                        gpa += withdrawalMonths;
                        break;
                    default:
                        grade = "F ";
                        color = Color.DarkRed;
                        fmt = string.Format("Solution required withdrawals from savings for {0} months.", withdrawalMonths);
                        gpa += 10;
                        break;
                }

                row = scoreCard.Rows.Add();
                report = scoreCard.Rows[row];
                report.Cells[0].Value = cItem;
                report.Cells[1].Value = fmt;
                report.Cells[2].Value = grade;
                report.Cells[2].Style.ForeColor = color;

                color = Color.Black;
                // Counts every month whose net came out negative after escrow, even if a fallback
                // later solved it. This row can therefore be worse than the other rows for the
                // same months.
                cItem = "Sufficient income";
                switch (insufficientIncomeMonths)
                {
                    case 0:
                        grade = grades[0];
                        color = Color.DarkGreen;
                        fmt = "Income is sufficient to cover all payments.";
                        break;
                    case 1:
                        grade = grades[1];
                        color = Color.DarkGoldenrod;
                        fmt = "Insufficient income for full solution in one month.";
                        gpa += insufficientIncomeMonths;
                        break;
                    case 2:
                        grade = grades[2];
                        color = Color.DarkGoldenrod;
                        fmt = string.Format("Insufficient income for full solution in {0} months.", insufficientIncomeMonths);
                        gpa += insufficientIncomeMonths;
                        break;
                    case 3:
                        grade = grades[3];
                        color = Color.DarkGoldenrod;
                        fmt = string.Format("Insufficient income for full solution in {0} months.", insufficientIncomeMonths);
                        gpa += insufficientIncomeMonths;
                        break;
                    case 4:
                        grade = grades[4];
                        color = Color.DarkGoldenrod;
                        fmt = string.Format("Insufficient income for full solution in {0} months.", insufficientIncomeMonths);
                        gpa += insufficientIncomeMonths;
                        break;
                    case 5:
                        grade = grades[5];
                        color = Color.DarkRed;
                        fmt = string.Format("Insufficient income for full solution in {0} months.", insufficientIncomeMonths);
                        gpa += insufficientIncomeMonths;
                        break;
                    case 6:
                        grade = grades[6];
                        color = Color.DarkRed;
                        fmt = string.Format("Insufficient income for full solution in {0} months.", insufficientIncomeMonths);
                        gpa += insufficientIncomeMonths;
                        break;
                    case 7:
                        grade = grades[7];
                        color = Color.DarkRed;
                        fmt = string.Format("Insufficient income for full solution in {0} months.", insufficientIncomeMonths);
                        gpa += insufficientIncomeMonths;
                        break;
                    case 8:
                        grade = grades[8];
                        color = Color.DarkRed;
                        fmt = string.Format("Insufficient income for full solution in {0} months.", insufficientIncomeMonths);
                        gpa += insufficientIncomeMonths;
                        break;
                    default:
                        grade = "F ";
                        color = Color.DarkRed;
                        fmt = string.Format("Insufficient income for full solution in {0} months.", insufficientIncomeMonths);
                        gpa += 10;
                        break;
                }

                row = scoreCard.Rows.Add();
                report = scoreCard.Rows[row];
                report.Cells[0].Value = cItem;
                report.Cells[1].Value = fmt;
                report.Cells[2].Value = grade;
                report.Cells[2].Style.ForeColor = color;

                // The escrow row is added only when _hasEscrowItems is set. This changes the row
                // count used as the divisor for the overall grade.
                if (_hasEscrowItems)
                {
                    color = Color.Black;
                    cItem = "Escrow contributions";
                    switch (noEscrowMonths)
                    {
                        case 0:
                            grade = grades[0];
                            color = Color.DarkGreen;
                            fmt = "Required escrow contributions made.";
                            break;
                        case 1:
                            grade = grades[1];
                            color = Color.DarkGreen;
                            fmt = "One required escrow contribution was skipped.";
                            gpa += noEscrowMonths;
                            break;
                        case 2:
                            grade = grades[2];
                            color = Color.DarkGoldenrod;
                            fmt = string.Format("Required escrow contributions for {0} months were skipped.", noEscrowMonths);
                            gpa += noEscrowMonths;
                            break;
                        case 3:
                            grade = grades[3];
                            color = Color.DarkGoldenrod;
                            fmt = string.Format("Required escrow contributions for {0} months were skipped.", noEscrowMonths);
                            gpa += noEscrowMonths;
                            break;
                        case 4:
                            grade = grades[4];
                            color = Color.DarkGoldenrod;
                            fmt = string.Format("Required escrow contributions for {0} months were skipped.", noEscrowMonths);
                            gpa += noEscrowMonths;
                            break;
                        case 5:
                            grade = grades[5];
                            color = Color.DarkRed;
                            fmt = string.Format("Required escrow contributions for {0} months were skipped.", noEscrowMonths);
                            gpa += noEscrowMonths;
                            break;
                        case 6:
                            grade = grades[6];
                            color = Color.DarkRed;
                            fmt = string.Format("Required escrow contributions for {0} months were skipped.", noEscrowMonths);
                            gpa += noEscrowMonths;
                            break;
                        case 7:
                            grade = grades[7];
                            color = Color.DarkRed;
                            fmt = string.Format("Required escrow contributions for {0} months were skipped.", noEscrowMonths);
                            gpa += noEscrowMonths;
                            break;
                        case 8:
                            grade = grades[8];
                            color = Color.DarkRed;
                            fmt = string.Format("Required escrow contributions for {0} months were skipped.", noEscrowMonths);
                            gpa += noEscrowMonths;
                            break;
                        default:
                            grade = "F ";
                            color = Color.DarkRed;
                            fmt = string.Format("Required escrow contributions for {0} months were skipped.", noEscrowMonths);
                            gpa += 10;
                            break;
                    }


                    row = scoreCard.Rows.Add();
                    report = scoreCard.Rows[row];
                    report.Cells[0].Value = cItem;
                    report.Cells[1].Value = fmt;
                    report.Cells[2].Value = grade;
                    report.Cells[2].Style.ForeColor = color;
                }

                // Overall grade is the ceiling of the average penalty per row. For example,
                // withdrawals in 2 months and insufficient income in 3 months, with no escrow row,
                // gives gpa 5 over 3 rows, so 1.67 rounds up to 2 and the grade is "A-". The
                // largest possible value is 10, the last index.
                int gpaIndex = (int)Math.Ceiling(gpa / scoreCard.Rows.Count);
                lblGrade.Text = grades[gpaIndex];
            }

            ///////////////////////////////////////////////////////////////////////
            //
            // Create debtChart balance graph
            //
            ///////////////////////////////////////////////////////////////////////

            int index = 0;
            // One diamond curve per debt. Hashtable enumeration order is not insertion order, so
            // the colour a payee receives from IndexColor depends on the table's order rather than
            // the XML order.
            foreach (DictionaryEntry entry in debtPoints)
            {
                pane.AddCurve(entry.Key.ToString(), (PointPairList)entry.Value, IndexColor(index), SymbolType.Diamond);
                index++;
            }

            // Issue bars are drawn on both charts from the same lists, so a problem month is
            // marked at the same date on each chart.
            RenderIssues(ref pane, errorMonths, Color.DarkRed, "Error months");
            RenderIssues(ref pane, warningMonths, Color.Goldenrod, "Warning months");

            // AxisChange recalculates the axis ranges from the new curves, and Invalidate makes
            // the control repaint with them.
            debtChart.AxisChange();
            debtChart.Invalidate();

            ///////////////////////////////////////////////////////////////////////
            //
            // Create creditChart balance graph
            //
            ///////////////////////////////////////////////////////////////////////

            pane = creditChart.GraphPane;
            // The index restarts so that asset curves use the same colour sequence as debt curves.
            index = 0;
            foreach (DictionaryEntry entry in creditPoints)
            {
                pane.AddCurve(entry.Key.ToString(), (PointPairList)entry.Value, IndexColor(index), SymbolType.Diamond);
                index++;
            }

            // Cushion lines show six and twelve months of outgoings for each simulated month, to
            // compare against the account balances.
            pane.AddCurve("Six month cushion", sixMonth, Color.Black, SymbolType.Star);
            pane.AddCurve("One year cushion", oneYear, Color.SteelBlue, SymbolType.Star);

            RenderIssues(ref pane, errorMonths, Color.DarkRed, "Error months");
            RenderIssues(ref pane, warningMonths, Color.Goldenrod, "Warning months");

            creditChart.AxisChange();
            creditChart.Invalidate();
        }

        /// <summary>
        /// Draws one set of problem months as bars against a secondary 0–1 axis. Every point is
        /// added with a Y of 1, so each flagged month appears as a full-height bar that does not
        /// distort the balance axis. Nothing is drawn for an empty list.
        /// </summary>
        private void RenderIssues(ref GraphPane pane, PointPairList ppList, Color color, string title)
        {
            if (ppList.Count > 0)
            {
                BarItem bar = pane.AddBar(title, ppList, color);
                bar.Label.IsVisible = false;
                // The bar is placed on Y2 so its 0–1 scale is independent of the currency scale
                // used by the balance curves on the main Y axis.
                bar.IsY2Axis = true;
                bar.IsX2Axis = false;

                pane.Y2Axis.Scale.Max = 1;
                pane.Y2Axis.Scale.Min = 0;
                pane.X2Axis.Type = AxisType.Linear;

                // A fixed cluster width is used because automatic sizing is turned off here.
                pane.BarSettings.ClusterScaleWidth = 40;
                pane.BarSettings.ClusterScaleWidthAuto = false;
                bar.Bar.Border.IsVisible = false;
            }
        }

        /// <summary>
        /// Simulates one month against the shared state. Only debts is reassigned inside, when
        /// credit-card charges are reapplied from a snapshot, and because it is passed by ref the
        /// caller's simDebts then refers to the new node. The tables, lists and counters are
        /// changed in place and keep accumulating across months. paidCreditCards reports how many
        /// credit cards with recurring charges were paid off this month.
        /// </summary>
        private void ComputeMonthlySummaryGraph(DateTime today, ref XmlNode debts, ref XmlNode assets, ref XmlNodeList incomeItems, ref XmlNodeList expenseItems, ref XmlNodeList creditCardExpenseItems, ref Hashtable debtPoints, ref Hashtable creditPoints, ref PointPairList sixMonth, ref PointPairList oneYear, ref int noSolutionMonths, ref int withdrawalMonths, ref int insufficientIncomeMonths, ref int noEscrowMonths, ref PointPairList errorMonths, ref PointPairList warningMonths, out int paidCreditCards)
        {
            // Snapshots of the nodes present at the start of the month. Debts removed further down
            // are still in simDebts for this month's calculations.
            XmlNodeList simDebts = debts.SelectNodes("./debt");
            XmlNodeList simAssets = assets.SelectNodes("./asset");

            paidCreditCards = 0;

            float currentIncome = 0;
            float currentEscrow = 0;
            // Month totals come from helpers. currentEscrow and ccEscrowExpense are filled through
            // ref, and TotalMonthlyEscrowExpenses is called for credit-card items only for the
            // value it writes into ccEscrowExpense.
            float assetValue = TotalAssets(simAssets);
            float minPayments = CurrentMinPayments(simDebts);
            float otherExpenses = TotalMonthlyExpenses(expenseItems, today, "");
            float escrowExpense = TotalMonthlyEscrowExpenses(expenseItems, today, ref currentEscrow);
            float ccEscrowExpense = 0;
            TotalMonthlyEscrowExpenses(creditCardExpenseItems, today, ref ccEscrowExpense);

            // When assets are smaller than the currentEscrow figure, that amount is charged to
            // this month as an ordinary expense.
            if(assetValue < currentEscrow)
            {
                otherExpenses += currentEscrow;
            }

            // Credit-card charges for the month, escrow ones included. These are spending that
            // runs through a card rather than being paid out of income directly.
            float ccExpenses = TotalMonthlyExpenses(creditCardExpenseItems, today, "") + ccEscrowExpense;

            float monthlyGross = TotalMonthlyIncome(incomeItems, today,  ref currentIncome);

            // Whether gross income covers expenses and minimum payments before escrow. It can
            // still be true while monthlyNet is negative, when only escrow tips the balance.
            bool enoughIncome = monthlyGross >= otherExpenses + minPayments;
            // Worked example: gross 3000, otherExpenses 1500, minPayments 800 and escrow 200 give
            // monthlyNet 500, monthlyContribution 700, and savingsContribution 500 plus the
            // credit-card charges.
            float monthlyNet = monthlyGross - (otherExpenses + minPayments) - escrowExpense;
            float monthlyContribution = monthlyNet + escrowExpense;
            float savingsContribution = monthlyNet + ccExpenses;

            // Gross income less the expenses that are not paid by card. In an unsolved month this
            // is the pool the minimum payments are drawn from.
            float totalMonthlyNetCushion = monthlyGross - (otherExpenses - ccExpenses);
            // The non-card expense total, used as the base cost when the income needed for card
            // charges is worked out.
            float totalMonthlyNetMinusCushion = otherExpenses - ccExpenses;

            // Deep copy taken before AssignCCExpenseToCreditCardMinPayments runs on debts, so the
            // branches below can rebuild debts from this copy after the card allocation is redone
            // with a different amount.
            XmlNode simDebtsWithCC = debts.CloneNode(true);

            bool allocationAssigned = false;
            // Offers savingsContribution to the card charges. The return value is the part left
            // unallocated, and allocationAssigned is set through ref. The amount is redone below
            // with 0 or with a computed leftover.
            float unallocatedCCExpense = AllocateCCExpense(creditCardExpenseItems, today, savingsContribution, ref allocationAssigned, true);
            float reducedPayments = AssignCCExpenseToCreditCardMinPayments(debts);

            // Six months of outgoings: minimums, non-card expenses, the card charges that were
            // actually allocated, reducedPayments and escrow. For example, min 800, other 1500,
            // cards 300 with 100 unallocated, reduced 0 and escrow 200 give 6 × 2300 = 13800. The
            // one-year line is twice that, 27600.
            float sixMonthFund = 6 * (minPayments + (otherExpenses - (ccExpenses - unallocatedCCExpense) + reducedPayments) + escrowExpense);
            sixMonth.Add(today.ToOADate(), sixMonthFund, CurrencyFormat(sixMonthFund) + " at " + today.ToString("MMM-yyyy"));
            oneYear.Add(today.ToOADate(), sixMonthFund * 2, CurrencyFormat(sixMonthFund * 2) + " at " + today.ToString("MMM-yyyy"));


            float deficit = 0;
            float withdrawal = 0;

            //
            // Excess income may have already been assigned to CC expenses.  Otherwise you just pay the CC bill.
            //
            if (monthlyNet < 0)
            {
                // Counted for every negative month, whichever fallback below handles it.
                insufficientIncomeMonths++;
                // First fallback: if escrow is the only shortfall and savings exceed three months
                // of escrow, escrow is skipped this month and all of the contribution counts as
                // net. Example: net -100 with escrow 200 gives a contribution of 100, and with
                // more than 600 in assets the net becomes 100.
                if (monthlyContribution > 0 && assetValue > escrowExpense * 3)
                {
                    escrowExpense = 0;
                    monthlyNet = monthlyContribution;
                    enoughIncome = true;
                }
                else if (monthlyContribution >= 0 && escrowExpense > 0)
                {
                    // Second fallback: escrow is cut down to whatever the month can afford,
                    // leaving nothing as net, and the month is flagged as a missed escrow
                    // contribution.
                    escrowExpense = monthlyContribution;
                    monthlyNet = 0;
                    enoughIncome = true;
                    noEscrowMonths++;

                    warningMonths.Add(today.ToOADate(), 1, "Missing escrow contribution for " + today.ToString("MMM-yyyy"));
                }
                else if (!allocationAssigned)
                {
                    // At this point, there are two options to try to find a solution:
                    // 1). Remove the income cushion 
                    // 2). Grow credit card expense items

                    monthlyNet = 0;
                    enoughIncome = true;

                    // Fraction of net income kept as savings, taken from the control's position
                    // relative to its maximum. For example, 30 of 100 gives 0.3.
                    float comfortFactor = (float)analysisComfortLevel.Value / analysisComfortLevel.Maximum;

                    // How far gross income falls short of minimums plus non-card expenses, or 0 if
                    // it covers them.
                    float ccIncomeAdjustment = (minPayments + totalMonthlyNetMinusCushion);
                    if (monthlyGross <= ccIncomeAdjustment)
                    {
                        ccIncomeAdjustment -= monthlyGross;
                    }
                    else
                    {
                        ccIncomeAdjustment = 0;
                    }
                    
                    // Income still needed: the unallocated card charges, reduced by the comfort
                    // fraction, plus the shortfall from above. Example: 200 unallocated, comfort
                    // 0.3 and no shortfall give 140.
                    float neededIncome = unallocatedCCExpense * (1 - comfortFactor) + ccIncomeAdjustment;
                    // Option one is to let card balances grow. When gross income covers the needed
                    // amount plus base costs, the rest becomes net, the card allocation is reset
                    // to 0, and debts is rebuilt from the snapshot so that the charges land on the
                    // card balances.
                    if(monthlyGross >= neededIncome + (totalMonthlyNetMinusCushion + minPayments))
                    {
                        monthlyNet = monthlyGross - (neededIncome + (totalMonthlyNetMinusCushion + minPayments));

                        // restore original debts
                        AllocateCCExpense(creditCardExpenseItems, today, 0, ref allocationAssigned, true);
                        // Replaces debts with a fresh copy of the pre-allocation snapshot. Because
                        // the parameter is ref, this also replaces the caller's simDebts.
                        debts = simDebtsWithCC.CloneNode(true);
                        AssignCCExpenseToCreditCardMinPayments(debts);

                        warningMonths.Add(today.ToOADate(), 1, "Solution required credit card balance growth of " + CurrencyFormat(unallocatedCCExpense) + " for " + today.ToString("MMM-yyyy"));
                    }
                    else if (neededIncome <= assetValue)
                    {
                        // Option two is to take the needed amount from savings. The withdrawal is
                        // passed to ComputeSavings at the end, and the card allocation is redone
                        // with whatever income plus the withdrawal leaves after base costs.
                        withdrawal = neededIncome;
                        if (withdrawal > 0)
                        {
                            withdrawalMonths++;
                            warningMonths.Add(today.ToOADate(), 1, "Solution required savings withdrawal of " + CurrencyFormat(withdrawal) + " for " + today.ToString("MMM-yyyy"));
                        }

                        // assign what’s left over to cc expenses 
                        float leftOver = withdrawal - (totalMonthlyNetMinusCushion + minPayments) + monthlyGross;
                        AllocateCCExpense(creditCardExpenseItems, today, leftOver, ref allocationAssigned, true);
                        debts = simDebtsWithCC.CloneNode(true);
                        AssignCCExpenseToCreditCardMinPayments(debts);
                    }
                    else if (escrowExpense >= neededIncome)
                    {
                        // Option three is to take the needed amount out of this month's escrow.
                        // The month then counts as solved, with net still 0.
                        escrowExpense -= neededIncome;
                        warningMonths.Add(today.ToOADate(), 1, string.Format("Unable to allocate {0} of escrow in favor of credit card expense items.  ", CurrencyFormat(neededIncome)) + today.ToString("MMM-yyyy"));
                        neededIncome = 0;
                    }
                    else
                    {
                        // The current month is not solvable, leave off here. 
                        deficit = neededIncome;
                        // No option worked. deficit keeps the needed amount for the error label,
                        // and the month goes to the unsolved branch.
                        enoughIncome = false;
                    }
                }
                else if (!enoughIncome)
                {
                    // Now, we pack it in, take from escrow, then withdrawals
                    enoughIncome = (monthlyGross >= escrowExpense + minPayments + (otherExpenses - (ccExpenses - unallocatedCCExpense) + reducedPayments));
                    // Card allocation is already set, so tiers are tried in order: pay everything
                    // including escrow; pay everything but only part of escrow; pay nothing to
                    // escrow and withdraw the gap from savings. The first tier that fits is used.
                    if (enoughIncome)
                    {
                        monthlyNet = monthlyGross - (escrowExpense + minPayments + (otherExpenses - (ccExpenses - unallocatedCCExpense) + reducedPayments));
                        noEscrowMonths++;

                        warningMonths.Add(today.ToOADate(), 1, "Missing escrow contribution for " + today.ToString("MMM-yyyy"));
                    }
                    else
                    {
                        enoughIncome = (monthlyGross >= minPayments + (otherExpenses - (ccExpenses - unallocatedCCExpense) + reducedPayments));
                        if (enoughIncome)
                        {
                            monthlyNet = 0;
                            // Escrow gets exactly what is left after minimums and expenses, so net
                            // stays 0.
                            escrowExpense = monthlyGross - (minPayments + (otherExpenses - (ccExpenses - unallocatedCCExpense) + reducedPayments));
                            noEscrowMonths++;

                            warningMonths.Add(today.ToOADate(), 1, "Partial escrow contribution for " + today.ToString("MMM-yyyy"));
                        }
                        else
                        {
                            escrowExpense = 0;
                            monthlyNet = 0;
                            // The gap is the negated remainder, a positive amount. It must fit
                            // within current assets to count as a withdrawal.
                            withdrawal = -(monthlyGross - (minPayments + (otherExpenses - (ccExpenses - unallocatedCCExpense) + reducedPayments)));
                            if (withdrawal <= assetValue)
                            {
                                enoughIncome = true;
                                withdrawalMonths++;
                                warningMonths.Add(today.ToOADate(), 1, "Solution required savings withdrawal of " + CurrencyFormat(withdrawal) + " for " + today.ToString("MMM-yyyy"));
                            }
                            else
                            {
                                // Only the part of the gap that savings cannot cover is reported
                                // as the shortfall.
                                deficit = withdrawal - assetValue;
                                enoughIncome = false;
                            }
                        }
                    }
                }
                else
                {
                    // the current month is not solvable, leave off here. 
                    deficit -= monthlyNet;
                    // deficit starts at 0, so subtracting the negative net records the shortfall
                    // as a positive amount.
                    monthlyNet = 0;
                    enoughIncome = false;
                }
            }

            if(enoughIncome)
            {
                // Finds the asset with the highest apr, which DebtAllocation receives. Because of
                // >=, a tie goes to the later asset. The attribute is parsed without a check, so
                // every asset needs a numeric apr.
                float highestAPR = float.MinValue;
                XmlNode highestAPRAsset = null;

                foreach (XmlNode cAsset in simAssets)
                {
                    float apr = float.Parse(cAsset.Attributes["apr"].Value);
                    if (apr >= highestAPR)
                    {
                        highestAPR = apr;
                        highestAPRAsset = cAsset;
                    }
                }

                if (highestAPRAsset == null)
                {
                    highestAPR = 0;
                }

                // Net income is split by the comfort fraction. Example: net 500 at 0.3 gives 150
                // to savings and 350 of overflow for extra debt payments, and adding escrow 200
                // makes savings 350.
                float savingsForMonth = monthlyNet * ((float)analysisComfortLevel.Value / analysisComfortLevel.Maximum);
                float overFlow = monthlyNet - savingsForMonth;

                savingsForMonth += escrowExpense;

                float completionPercentage = float.MinValue;
                string idConsumed = string.Empty;
                XmlNode duplicateDebts = debts.CloneNode(true);

                // completionPercentage starts at float.MinValue so that DebtAllocation runs at
                // least once when any debt remains. It works on duplicateDebts, a scratch copy,
                // and the loop runs until completionPercentage goes above 1 or the copy has no
                // debts left.
                while (completionPercentage <= 1 && duplicateDebts.ChildNodes.Count > 0)
                {
                    idConsumed = DebtAllocation(duplicateDebts, today, overFlow, highestAPR, false, ref completionPercentage);
                    // A result of 0 or 1 means the debt that DebtAllocation chose is cleared this
                    // month. It is taken out of the scratch copy so the next pass picks another
                    // debt with the remaining overflow.
                    if (completionPercentage == 1 || completionPercentage == 0)
                    {
                        XmlNode complete = duplicateDebts.SelectSingleNode("./debt[@id='" + idConsumed + "']");
                        float completedAmount = DebtBalance(complete);

                        string debtName = complete.SelectSingleNode("payee").InnerText;
                        float previousMin = float.Parse(complete.Attributes["min"].Value);
                        duplicateDebts.RemoveChild(complete);

                        // A card that still has recurring charges is not removed. Its minimum and
                        // item balances are set to zero, then this month's charges are added back,
                        // and it counts towards paidCreditCards. Any other cleared debt leaves the
                        // real debts node.
                        float ccAmount = CCExpenseValue(debtName);

                        XmlNode deproot = debts.SelectSingleNode("./debt[@id='" + idConsumed + "']");
                        if (ccAmount > 0)
                        {
                            PayoffExpenseCreditCard(ref deproot);
                            NewBalance(ref deproot, today, 0, ccAmount);
                            paidCreditCards++;
                        }
                        else
                        {
                            debts.RemoveChild(deproot);
                        }

                        // Overflow used on a cleared debt is its balance less the minimum it would
                        // have received anyway. Example: overflow 350 on a 200 balance with a 50
                        // minimum leaves 200. The value never drops below zero.
                        overFlow -= completedAmount - previousMin;
                        if (overFlow < 0)
                        {
                            overFlow = 0;
                        }

                        PointPairList debtOutput = (PointPairList)debtPoints[debtName];
                        debtOutput.Add(today.ToOADate(), 1, debtName + " balance of " + CurrencyFormat(0) + " at " + today.ToString("MMM-yyyy"));
                    }
                }

                // An empty id means DebtAllocation never ran or returned no id. All net income
                // plus escrow then goes to savings, and nothing goes to debts beyond the minimums.
                if (idConsumed.Length == 0)
                {
                    savingsForMonth = monthlyNet + escrowExpense;
                    overFlow = 0;
                }

                // Converts the months figure returned by DebtAllocation into a date, with the
                // fractional part dropped. float.MaxValue is treated as the current month.
                DateTime endWithDebt = (completionPercentage == float.MaxValue) ? today : today.AddMonths((int)completionPercentage);

                foreach (XmlNode debt in duplicateDebts.ChildNodes)
                {
                    string debtName = debt.SelectSingleNode("payee").InnerText;
                    PointPairList debtOutput = (PointPairList)debtPoints[debtName];

                    string id = debt.Attributes["id"].Value;
                    float ccExpense = CCExpenseValue(debtName);
                    float payment;

                    // Only the debt that DebtAllocation last targeted gets the remaining overflow
                    // on top of its minimum. Zeroing overflow stops any later debt from getting it
                    // as well. Every other debt gets its minimum.
                    if (id == idConsumed)
                    {
                        float min = float.Parse(debt.Attributes["min"].Value);
                        payment = min + overFlow;
                        overFlow = 0;
                    }
                    else
                    {
                        payment = float.Parse(debt.Attributes["min"].Value);
                        float estimate = 0;
                        ComputeFutureBalance(debt, endWithDebt, today, ref estimate);
                    }

                    // Payments are applied to the matching node in the real debts by id.
                    // duplicateDebts is only a scratch copy, so a removal here does not disturb
                    // the loop that walks it.
                    XmlNode deproot = debts.SelectSingleNode("./debt[@id = '" + id + "']");
                    float newBalance = NewBalance(ref deproot, today, payment, ccExpense);

                    debtOutput.Add(today.ToOADate(), newBalance, debtName + " balance of " + CurrencyFormat(newBalance) + " at " + today.ToString("MMM-yyyy"));
                    if (newBalance == 0)
                    {
                        debts.RemoveChild(deproot);
                    }
                }

                if (overFlow > 0)
                {
                    savingsForMonth += overFlow;
                }

                // Savings are updated only when an asset exists to receive them. The withdrawal
                // comes out of that same call.
                if (simAssets.Count != 0 && highestAPRAsset != null)
                {
                    // Net savings and any withdrawal go to assets only when at least one asset
                    // exists. Otherwise both are dropped for this month.
                    ComputeSavings(ref assets, today, withdrawal, savingsForMonth, ref creditPoints);
                }

            }
            else
            {
                noSolutionMonths++;

                // Unsolved month: nothing beyond minimums is paid and no debt is removed, even one
                // whose balance reaches zero. Every debt still gets a point so its curve has no
                // gap.
                foreach (XmlNode debt in debts.ChildNodes)
                {
                    string debtName = debt.SelectSingleNode("payee").InnerText;
                    string id = debt.Attributes["id"].Value;

                    PointPairList debtOutput = (PointPairList)debtPoints[debtName];

                    XmlNode deproot = debts.SelectSingleNode("./debt[@id = '" + id + "']");
                    float minAmount = float.Parse(debt.Attributes["min"].Value);

                    // For an unsolved month, minimums are paid in document order until the cushion
                    // runs out. Later debts then receive zero, and neither a payment nor the
                    // cushion is allowed to go below zero.
                    minAmount = System.Math.Max(System.Math.Min(minAmount, totalMonthlyNetCushion), 0);
                    // Example: a cushion of 1000 with minimums of 600, 500 and 300 pays 600, then
                    // 400, then 0.
                    totalMonthlyNetCushion -= minAmount;

                    if (totalMonthlyNetCushion < 0)
                    {
                        totalMonthlyNetCushion = 0;
                    }

                    float ccExpense = CCExpenseValue(debtName);

                    float newBalance = NewBalance(ref deproot, today, minAmount, ccExpense);
                    debtOutput.Add(today.ToOADate(), newBalance, CurrencyFormat(newBalance) + " at " + today.ToString("MMM-yyyy"));
                }

                // The error bar carries the shortfall figure. It is 0 when the month failed
                // without any deficit being set.
                errorMonths.Add(today.ToOADate(), 1, "No solution for " + today.ToString("MMM-yyyy") + ".  Shortfall is: " + CurrencyFormat(deficit));
            }
        }

        /// <summary>
        /// Resets a card debt to a zero balance by writing "0.00" into its min attribute and into
        /// the balance of every item under items. The node is changed in place, and the caller then
        /// adds the month's card charges with NewBalance.
        /// </summary>
        private void PayoffExpenseCreditCard(ref XmlNode debt)
        {
            // The attributes are written as text without checks, so the node must already have min
            // and every item must already have balance.
            debt.Attributes["min"].Value = "0.00";
            foreach (XmlNode item in debt.SelectNodes("./items/item"))
            {
                item.Attributes["balance"].Value = "0.00";
            }
        }
    }
}
