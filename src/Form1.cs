/*
 * Builds a monthly budget picture from an XML finance document and decides how any surplus or
 * shortfall is split between savings, credit-card expenses and extra debt payments.
 * ComputeSummaries drives the work: it totals income, expenses, escrow, assets and minimum
 * payments, fills the form's labels and grids, and works on a deep clone of ./finances/debts so
 * minimum payments can be reassigned without touching the live debts. For each debt it then calls
 * NewBalance and AddUpdatePredictedDebtItem, which write a copy one month ahead under
 * ./finances/projected/debts and set _updated only when that copy changes. The APR helpers pick a
 * rate by date, and the two chart methods reset ZedGraph panes to empty, labelled charts.
 */
using System;
using System.Xml;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZedGraph;

namespace DebtManager
{
    /// <summary>
    /// Summary description for Form1.
    /// </summary>
    public partial class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Stores a projected copy of a debt under ./finances/projected/debts, matched by its id
        /// attribute, with the due date moved one month on. The outer XML of the stored copy is
        /// compared with the new copy, and the projection is appended or replaced only when the two
        /// differ. This means _updated turns true only on a real change. The uid is placed directly
        /// inside the XPath between single quotes.
        /// </summary>
        private void AddUpdatePredictedDebtItem(XmlNode debt, string uid)
        {
            XmlNode node = _base.Node("./finances/projected/debts/debt[@id = '" + uid + "']");
            // A missing projected item counts as an empty string, so a first projection of a debt
            // always counts as a change.
            string prevItem = ((node != null) ? node.OuterXml : "");
            // Create clone in savings operations
            XmlNode updateItem = _base.DeepImport(debt);
            //! Update due date
            DateTime lastDueDate = DateTime.Parse(updateItem.Attributes["dueDate"].Value);
            // AddMonths clamps to the end of the month, so a due date of Jan 31 becomes Feb 28 or
            // 29 rather than overflowing into March.
            lastDueDate = lastDueDate.AddMonths(1);
            // Parsing and ToShortDateString both use the current culture, so the stored date and
            // the string compared below are in that culture's short format.
            updateItem.Attributes["dueDate"].Value = lastDueDate.ToShortDateString();
            string curItem = updateItem.OuterXml;
            // A non-zero result means the new projection differs from the stored one. Identical
            // text leaves the document and _updated untouched.
            if (String.Compare(prevItem, curItem) != 0)
            {
                if (node == null)
                {
                    // The projected/debts container must already exist. This lookup is not checked
                    // for null before AppendChild.
                    node = _base.Node("./finances/projected/debts");
                    node.AppendChild(updateItem);
                    _updated = true;
                }
                else
                {
                    XmlNode debts = _base.Node("./finances/projected/debts");
                    // ReplaceChild keeps the projected item at the same position among its
                    // siblings.
                    debts.ReplaceChild(updateItem, node);
                    _updated = true;
                }
            }
        }

        /// <summary>
        /// Returns the rate for a debt that has no items. Only the "Adjustable mortgage" type looks
        /// at adjustsDate. Up to and including that date, or when adjustsDate is empty, it uses
        /// apr, and after it, adjustedAPR. Every other type returns apr. The debt is taken by ref
        /// so it can be passed on by ref to UpdateVariableAprMinPayment.
        /// </summary>
        private float FixedRateAPR(ref XmlNode debt, DateTime today, bool changePayment)
        {
            float apr = 0;

            string type = debt.Attributes["type"].Value;
            if (type.CompareTo("Adjustable mortgage") == 0)
            {
                string adjustsDate = debt.Attributes["adjustsDate"].Value;
                // The comparison is inclusive. With adjustsDate 3/1, today 3/1 still gives apr and
                // 3/2 gives adjustedAPR.
                if (adjustsDate.Length == 0 || (adjustsDate.Length > 0 && today <= DateTime.Parse(adjustsDate)))
                {
                    apr = float.Parse(debt.Attributes["apr"].Value);
                }
                else
                {
                    apr = float.Parse(debt.Attributes["adjustedAPR"].Value);
                    // The payment is recalculated only when the caller asks for it and only during
                    // the calendar month of the adjustment. For example, with adjustsDate 3/10,
                    // today 3/20 triggers it and 4/5 does not. EffectiveAPR always passes false.
                    if (changePayment)
                    {
                        DateTime date = DateTime.Parse(adjustsDate);
                        if (date.Month == today.Month && date.Year == today.Year)
                        {
                            // Change payment to variable rate APR minimum payment from existing APR
                            float prevApr = float.Parse(debt.Attributes["apr"].Value);
                            UpdateVariableAprMinPayment(ref debt, today, apr, prevApr);
                        }
                    }
                }
            }
            else
            {
                apr = float.Parse(debt.Attributes["apr"].Value);
            }

            return apr;
        }

        /// <summary>
        /// Returns the rate of one credit-card item. Before the expiration date it uses apr, and
        /// from that day on it uses adjustedAPR. An empty expiration keeps apr. The test is strict
        /// here, unlike the mortgage test, so with expiration 6/1, today 6/1 already gives
        /// adjustedAPR.
        /// </summary>
        private float CCItemAPR(XmlNode item, DateTime today)
        {
            float apr = 0;

            string expiration = item.Attributes["expirationDate"].Value;
            if (expiration.Length == 0 || (expiration.Length > 0 && today < DateTime.Parse(expiration)))
            {
                apr = float.Parse(item.Attributes["apr"].Value);
            }
            else
            {
                apr = float.Parse(item.Attributes["adjustedAPR"].Value);
            }

            return apr;
        }

        /// <summary>
        /// Returns one rate per debt. With no ./items/item children it takes the fixed-rate path
        /// without changing any payment. Otherwise it returns the highest item rate. Because the
        /// maximum starts at 0, negative item rates come out as 0.
        /// </summary>
        private float EffectiveAPR(XmlNode debt, DateTime today)
        {
            XmlNodeList items = debt.SelectNodes("./items/item");
            float apr = 0;
            if (items.Count == 0)
            {
                apr = FixedRateAPR(ref debt, today, false);
            }
            else
            {
                float value;
                foreach (XmlNode item in items)
                {
                    value = CCItemAPR(item, today);
                    if (value > apr)
                        apr = value;
                }
            }

            return apr;
        }

        private void ComputeSummaries()
        {
            // Only debts directly under ./finances/debts are used. Reserves, expenses and income
            // are matched anywhere in the document by descendant queries.
            XmlNodeList debts = _base.Nodes("./finances/debts/debt");
            XmlNodeList reserves = _base.Nodes("//reserves/asset");
            XmlNodeList expenses = _base.Nodes("//expenses/expense");
            // XPath string comparison is exact, so only a creditCard value of exactly 'True' marks
            // a card expense.
            XmlNodeList ccExpenses = _base.Nodes("//expenses/expense[@creditCard = 'True']");
            XmlNodeList incomeSources = _base.Nodes("//income/income");

            // A deep clone, so reassigned minimum payments stay out of the live document. Each
            // reallocation below takes a fresh clone before assigning card expenses again.
            XmlNode minimumsNode = _base.Node("./finances/debts").CloneNode(true);
            XmlNode reservesNode = _base.Node("//reserves");

            DateTime today = DateTime.Today;
            float monthlyIncomeEscrow = 0;
            float monthlyExpenseEscrow = 0;

            // Compute display totals
            float monthAssetTotal = TotalAssets(reserves);
            float monthPaymentTotal = CurrentMinPayments(debts);
            float monthExpenseTotal = TotalPeriodExpenses(expenses, today, "");
            // The return value decides _hasEscrowItems and feeds the allocation.
            // monthlyExpenseEscrow is filled by ref and used only in the asset test below.
            float monthEscrowTotal = TotalPeriodEscrowExpenses(expenses, today, ref monthlyExpenseEscrow);
            float monthCCEscrowTotal = 0;
            // Only the by-ref result is kept for card escrow, and it is folded into the card
            // expense total at the next step.
            TotalPeriodEscrowExpenses(ccExpenses, today, ref monthCCEscrowTotal);
            // When assets cannot cover the monthly escrow, that escrow is charged to this month's
            // expenses. For example, assets 500 and escrow 800 add 800 to the expense total.
            if (monthAssetTotal < monthlyExpenseEscrow)
                monthExpenseTotal += monthlyExpenseEscrow;
            if (monthEscrowTotal > 0)
                _hasEscrowItems = true;
            else
                _hasEscrowItems = false;

            // Compute monthly credit card expenses and subtract available income
            float monthCCExpenseTotal = TotalPeriodExpenses(ccExpenses, today, "") + monthCCEscrowTotal;
            
            float monthIncomeTotal = TotalPeriodIncome(incomeSources, today, ref monthlyIncomeEscrow);

            // Both ratios stay at float.MaxValue when income is zero or negative, which avoids
            // dividing by zero. The score card and ratio charts then receive MaxValue.
            float monDebtRatio = Single.MaxValue;
            float monExpenseRatio = Single.MaxValue;
            if (monthIncomeTotal > 0)
            {
                // The debt ratio is payments over income, and the expense ratio is expenses over
                // income.
                monDebtRatio = monthPaymentTotal / monthIncomeTotal;
                monExpenseRatio = monthExpenseTotal / monthIncomeTotal;
            }

            monthlyExpenses.Text = CurrencyFormat(monthExpenseTotal);
            monthlyIncome.Text = CurrencyFormat(monthIncomeTotal);
            assetTotal.Text = CurrencyFormat(monthAssetTotal);
            totalDebt.Text = CurrencyFormat(TotalDebt(debts));
            monthlyPayments.Text = CurrencyFormat(monthPaymentTotal);

            // Perform allocation
            Boolean success = (monthIncomeTotal > (monthExpenseTotal + monthPaymentTotal));
            // Worked example: income 5000, expenses 2500 (600 on cards), payments 1200 and escrow
            // 400 give income 900, incomeExcess 1300 and incomeCCExcess 1500. availableCredit is
            // 5000 - 1900 = 3100, which is income less non-card expenses, and expenseLessCC is
            // 1900.
            float income = monthIncomeTotal - (monthExpenseTotal + monthPaymentTotal) - monthEscrowTotal;
            float incomeExcess = income + monthEscrowTotal;
            float incomeCCExcess = income + monthCCExpenseTotal;
            float availableCredit = (monthIncomeTotal - (monthExpenseTotal - monthCCExpenseTotal));
            float expenseLessCC = monthExpenseTotal - monthCCExpenseTotal;

            Boolean allocatedCCExpense = false;
            // This first card pass uses the surplus including card expenses. It returns ccAmount
            // and sets allocatedCCExpense by ref. The payment increase returned next is used in
            // the shortfall tests of the success == false branch.
            float ccAmount = AllocatePeriodCCExpense(ccExpenses, today, incomeCCExcess, ref allocatedCCExpense, true);
            float ccPayIncrease = AssignCCExpenseToCreditCardMinPayments(minimumsNode);

            Boolean savingsDepletion = false;
            float savingsWithdrawal = 0.0f;
            // With no surplus, the remedies are tried in order: escrow from savings, a reduced
            // escrow, a card-expense reallocation, then the shortfall tests with and without
            // escrow.
            if (income <= 0)
            {
                float payoffOffset;
                // Escrow is taken from savings only when a surplus remains before escrow and
                // assets exceed three months of escrow. For example, escrow 400, assets 1500 >
                // 1200 and incomeExcess 300 give income 300.
                if (incomeExcess > 0 && monthAssetTotal > (monthEscrowTotal * 3))
                {
                    monthEscrowTotal = 0;
                    income = incomeExcess;
                    success = true;

                    allocationResults.Text = "Solution requires escrow items to be paid from savings.\n\rView analysis to determine overal savings impact.";
                    allocationResults.ForeColor = Color.DarkGreen;
                }
                else if (incomeExcess >= 0 && monthEscrowTotal > 0)
                {
                    // The escrow contribution shrinks to whatever is left before escrow. For
                    // example, incomeExcess 150 sets escrow to 150 and income to 0.
                    monthEscrowTotal = incomeExcess;
                    income = 0;
                    success = true;

                    allocationResults.Text = "Escrow contribution not included in solution.\n\rSolution assumes sufficient free savings for escrow items.";
                    allocationResults.ForeColor = Color.DarkGoldenrod;
                }
                else if (allocatedCCExpense == false)
                {
                    income = 0;
                    success = true;

                    // The slider position as a fraction of its maximum. For example, 30 of 100
                    // gives 0.3.
                    float comfortRatio = (float)comfortLevel.Value / comfortLevel.Maximum;
                    float availableCCPay = ((expenseLessCC + monthPaymentTotal));

                    // availableCCPay becomes the amount by which non-card expenses plus payments
                    // exceed income, or 0. With 1900 + 1200 = 3100, income 2800 gives 300 and
                    // income 5000 gives 0.
                    if (monthIncomeTotal <= availableCCPay)
                    {
                        availableCCPay -= monthIncomeTotal;
                    }
                    else
                    {
                        availableCCPay = 0;
                    }
                    // Required card payment is the part of ccAmount not covered by the comfort
                    // share, plus that shortfall. For example, ccAmount 600, ratio 0.3 and
                    // shortfall 0 give 420.
                    float requiredCCPay = (ccAmount * (1.0f - comfortRatio) + availableCCPay);
                    // When income covers the required card payment plus non-card expenses and
                    // payments, the rest becomes income. For example, 5000 - (420 + 3100) gives
                    // 1480.
                    if (monthIncomeTotal >= (requiredCCPay + (expenseLessCC + monthPaymentTotal)))
                    {
                        income = (monthIncomeTotal - (requiredCCPay + (expenseLessCC + monthPaymentTotal)));

                        allocationResults.Text = "Optimum allocation solutions are available.  Please view results below.";
                        allocationResults.ForeColor = Color.DarkGreen;

                        // Reallocation runs again with zero offset. The clone is retaken so the
                        // card-expense assignment starts from the live debts rather than from the
                        // first pass's minimums.
                        AllocatePeriodCCExpense(ccExpenses, today, 0, ref allocatedCCExpense, true);
                        minimumsNode = _base.Node("./finances/debts").CloneNode(true);
                        AssignCCExpenseToCreditCardMinPayments(minimumsNode);
                    }
                    else if (requiredCCPay <= monthAssetTotal)
                    {
                        savingsWithdrawal = requiredCCPay;
                        if (savingsWithdrawal > 0)
                        {
                            savingsDepletion = true;

                            allocationResults.Text = String.Format("Solution required savings withdrawal of {0}.\n\rView analysis to determine savings impact.",
                                CurrencyFormat(savingsWithdrawal));
                            allocationResults.ForeColor = Color.DarkGoldenrod;
                        }
                        else
                        {
                            allocationResults.Text = "Allocation solutions are available.  Please view results below.";
                            allocationResults.ForeColor = Color.DarkGreen;
                        }

                        // For example, withdrawal 420 + income 2800 - 3100 gives an offset of 120
                        // for the reallocation.
                        payoffOffset = (savingsWithdrawal - (expenseLessCC + monthPaymentTotal) + monthIncomeTotal);
                        AllocatePeriodCCExpense(ccExpenses, today, payoffOffset, ref allocatedCCExpense, true);
                        minimumsNode = _base.Node("./finances/debts").CloneNode(true);
                        AssignCCExpenseToCreditCardMinPayments(minimumsNode);
                    }
                    else if (monthEscrowTotal >= requiredCCPay)
                    {
                        // Escrow gives up the required card payment. For example, escrow 400 less
                        // 300 leaves 100.
                        monthEscrowTotal -= requiredCCPay;
                        allocationResults.Text = String.Format("Unable to allocate {0} of escrow in favor of credit card expense items.\n\rView analysis to determine savings impact.",
                                CurrencyFormat(requiredCCPay));
                        allocationResults.ForeColor = Color.DarkGoldenrod;

                        AllocatePeriodCCExpense(ccExpenses, today, requiredCCPay, ref allocatedCCExpense, true);
                        minimumsNode = _base.Node("./finances/debts").CloneNode(true);
                        AssignCCExpenseToCreditCardMinPayments(minimumsNode);
                        requiredCCPay = 0;
                    }
                    else if (monthEscrowTotal >= requiredCCPay)
                    {
                        allocationResults.Text = String.Format("Unable to allocate {0} in credit card expense items.\n\rView analysis to determine savings impact.",
                            CurrencyFormat(ccAmount));
                        allocationResults.ForeColor = Color.DarkGoldenrod;
                        success = false;
                    }
                    else
                    {
                        success = false;

                        allocationResults.Text = "Insufficient savings and income to solve allocation.";
                        allocationResults.ForeColor = Color.Red;
                    }
                }
                else if (success == false)
                {
                    // Try to allocate CC expense in exchange for minimum payments
                    success = (monthIncomeTotal >= (monthEscrowTotal + monthPaymentTotal + (monthExpenseTotal - (monthCCExpenseTotal - ccAmount) + ccPayIncrease)));
                    if (success)
                    {
                        income = (monthIncomeTotal - (monthEscrowTotal + monthPaymentTotal + (monthExpenseTotal - (monthCCExpenseTotal - ccAmount) + ccPayIncrease)));
                        if (monthCCExpenseTotal > 0)
                        {
                            allocationResults.Text = "Credit card expenses are not being paid in full.  View analysis to determine savings impact.";
                            allocationResults.ForeColor = Color.DarkGoldenrod;
                        }
                    }
                    else
                    {
                        // The same test repeated without escrow. If it passes, escrow receives
                        // whatever income remains.
                        success = (monthIncomeTotal >= (monthPaymentTotal + (monthExpenseTotal - (monthCCExpenseTotal - ccAmount) + ccPayIncrease)));
                        if (success)
                        {
                            income = 0;
                            monthEscrowTotal = (monthIncomeTotal - (monthPaymentTotal + (monthExpenseTotal - (monthCCExpenseTotal - ccAmount) + ccPayIncrease)));

                            allocationResults.Text = "Escrow items not included in solution.  View analysis to determine savings impact.";
                            allocationResults.ForeColor = Color.DarkGoldenrod;
                        }
                        else
                        {
                            savingsDepletion = true;
                            monthEscrowTotal = 0;
                            income = 0;
                            // The withdrawal is the shortfall as a positive amount. For example, a
                            // need of 3350 against income 3000 gives 350, which must not exceed
                            // assets.
                            savingsWithdrawal = -(monthIncomeTotal - (monthPaymentTotal + (monthExpenseTotal - (monthCCExpenseTotal - ccAmount) + ccPayIncrease)));

                            // Verify that sufficient funds are available in savings
                            if (savingsWithdrawal <= monthAssetTotal)
                            {
                                success = true;
                                allocationResults.Text = "Allocation is coming from savings.  View analysis for savings depletion point.";
                                allocationResults.ForeColor = Color.DarkGoldenrod;
                            }
                            else
                            {
                                success = false;

                                allocationResults.Text = "Insufficient savings and income to solve allocation.";
                                allocationResults.ForeColor = Color.Red;
                            }
                        }
                    }
                }
                else
                {
                    income = 0;
                    success = false;

                    allocationResults.Text = "Unable to determine solution.";
                    allocationResults.ForeColor = Color.Red;
                }
            }
            else
            {
                allocationResults.Text = "Optimum allocation solutions are available.  Please view results below.";
                allocationResults.ForeColor = Color.DarkGreen;
            }

            // No solution: each debt's minimum is capped by what is left of availableCredit, in
            // document order. For example, availableCredit 500 with minimums 300 and 400 pays 300,
            // then 200, and 0 to any debts after them.
            if (success == false)
            {
                // Clear chart displays
                ClearAnalysisCharts();

                // Disable high level change income value
                comfortLevel.Enabled = false;

                // Clear analysis results
                results.Rows.Clear();
                debtPayment.Rows.Clear();
                currentScoreCard.Rows.Clear();
                lblCurrentGrade.Text = "N/A";

                // No solution: adjust all minimum payments to correctly reflect shortfall
                if (availableCredit < 0)
                    availableCredit = 0;

                string name;
                string uid;
                XmlNode item;
                float minPayment;
                int rowIndex;
                DataGridViewRow dataRow;
                DateTime dueDate;
                foreach (XmlNode debt in minimumsNode.ChildNodes)
                {
                    name = debt.SelectSingleNode("payee").InnerText;
                    uid = debt.Attributes["id"].Value;
                    // NewBalance receives by ref the clone's node with this id, and that node is
                    // then projected.
                    item = minimumsNode.SelectSingleNode("./debt[@id = '" + uid + "']");

                    minPayment = float.Parse(debt.Attributes["min"].Value);
                    minPayment = Math.Min(minPayment, availableCredit);
                    availableCredit -= minPayment;
                    if (availableCredit < 0)
                        availableCredit = 0;

                    // Update debts left to pay list
                    rowIndex = debtPayment.Rows.Add();
                    dataRow = debtPayment.Rows[rowIndex];
                    dataRow.Cells[0].Value = name;
                    // Column 1 is always zero on this path, and column 2 holds the capped payment.
                    dataRow.Cells[1].Value = CurrencyFormat(0);
                    dataRow.Cells[2].Value = CurrencyFormat(minPayment);
                    dueDate = DateTime.Parse(debt.Attributes["dueDate"].Value);
                    dataRow.Cells[3].Value = dueDate.ToString("d MMM");
                    // A due date earlier than today is shown in red.
                    if (DateTime.Compare(dueDate, DateTime.Today) >= 0)
                    {
                        dataRow.Cells[3].Style.ForeColor = Color.Black;
                    }
                    else
                    {
                        dataRow.Cells[3].Style.ForeColor = Color.Red;
                    }

                    // Determine new balance
                    float expenseValue = CCExpenseValue(name);
                    NewBalance(ref item, today, minPayment, expenseValue);
                    AddUpdatePredictedDebtItem(item, uid);
                }
                // Update column sorting in case new rows were added
                if (debtPayment.SortedColumn != null)
                {
                    debtPayment.Sort(debtPayment.SortedColumn,
                                (debtPayment.SortOrder == System.Windows.Forms.SortOrder.Ascending ? ListSortDirection.Ascending : ListSortDirection.Descending));
                }
                // Update column sorting in case new rows were added
                if (results.SortedColumn != null)
                {
                    results.Sort(results.SortedColumn,
                                (results.SortOrder == System.Windows.Forms.SortOrder.Ascending ? ListSortDirection.Ascending : ListSortDirection.Descending));
                }

                // Display debt grade summary
                float currentRatio = ((monthPaymentTotal + expenseLessCC) > 0) ?
                    (monthAssetTotal / (monthPaymentTotal + expenseLessCC)) : 0;

                RenderCurrentScoreCard(currentRatio, monDebtRatio, monExpenseRatio);
            }
            else
            {
                comfortLevel.Enabled = true;

                // Clear analysis results
                results.Rows.Clear();
                debtPayment.Rows.Clear();

                // Apply savings to highest interest rate account
                float highApr = float.MinValue;
                if (savingsDepletion == true)
                    highApr = float.MaxValue;
                string savingsUid = "";
                foreach (XmlNode reserve in reserves)
                {
                    float currApr = float.Parse(reserve.Attributes["apr"].Value);
                    if (savingsDepletion == false && currApr >= highApr)
                    {
                        highApr = currApr;
                        savingsUid = reserve.SelectSingleNode("account").InnerText;
                    }
                    else if (savingsDepletion == true && currApr <= highApr)
                    {
                        highApr = currApr;
                        savingsUid = reserve.SelectSingleNode("account").InnerText;
                    }
                }

                // The comfort share of the surplus goes to savings along with escrow, and the rest
                // goes to debts. For example, income 900 at 30/100 gives savings 270 + 400 escrow
                // = 670 and a residual of 630.
                float savingsAmount = income * ((float)comfortLevel.Value / comfortLevel.Maximum);
                float residualAmount = income - savingsAmount;
                savingsAmount += monthEscrowTotal;
                // sum is set by ref by DebtAllocation. Starting at float.MinValue makes the loop
                // run at least once when debts exist, and it stops once sum exceeds 1 or no debts
                // remain.
                float sum = float.MinValue;
                float debtBalance = 0.0f;
                string clearedDebtUid = "";
                float newMinimums = 0;
                float totalMinPayments = 0;
                XmlNode debtsLeftToClear = minimumsNode.CloneNode(true);
                while (sum <= 1.0 && debtsLeftToClear.ChildNodes.Count > 0)
                {
                    clearedDebtUid = DebtAllocation(debtsLeftToClear, today, residualAmount, highApr, false, ref sum);
                    // A sum of exactly 0 or 1 marks the returned debt as paid off this month. Its
                    // row shows the full balance, and it is removed from the working set so the
                    // next pass allocates among the rest.
                    if (sum == 1 || sum == 0)
                    {
                        XmlNode node = debtsLeftToClear.SelectSingleNode("./debt[@id='" + clearedDebtUid + "']");
                        debtBalance = DebtBalance(node);
                        float minPayment = float.Parse(node.Attributes["min"].Value);
                        // Update debts left to pay list
                        int rowIndex = debtPayment.Rows.Add();
                        DataGridViewRow row = debtPayment.Rows[rowIndex];
                        string name = node.SelectSingleNode("payee").InnerText;
                        row.Cells[0].Value = name;
                        // Worked example: balance 800, minimum 100 and 40 of card expense assigned
                        // give a payoff column of 740.
                        float payOff = debtBalance - (minPayment - AssignedCCExpenseOnCreditCard(name));
                        row.Cells[1].Value = CurrencyFormat(payOff);
                        row.Cells[2].Value = CurrencyFormat(debtBalance);
                        row.Cells[3].Value = DateTime.Parse(node.Attributes["dueDate"].Value).ToString("d MMM");
                        DateTime dueDate = DateTime.Parse(node.Attributes["dueDate"].Value);
                        if (DateTime.Compare(dueDate, DateTime.Today) >= 0)
                        {
                            row.Cells[3].Style.ForeColor = Color.Black;
                        }
                        else
                        {
                            row.Cells[3].Style.ForeColor = Color.Red;
                        }
                        totalMinPayments += debtBalance;
                        debtsLeftToClear.RemoveChild(node);

                        float payoffExpense = CCExpenseValue(name);
                        // The removed node belonged to debtsLeftToClear, so the projection uses
                        // the matching node in minimumsNode and runs with a zero payment.
                        node = minimumsNode.SelectSingleNode("./debt[@id='" + clearedDebtUid + "']");
                        PayoffExpenseCreditCard(ref node);
                        NewBalance(ref node, today, 0, payoffExpense);
                        AddUpdatePredictedDebtItem(node, clearedDebtUid);

                        // Update allocated solution
                        residualAmount -= (debtBalance - minPayment);
                        if (residualAmount < 0)
                            residualAmount = 0;
                    }
                }
                // Use partial solution if no comfort was specified
                if (clearedDebtUid.Length == 0)
                {
                    // clearedDebtUid stays empty only when the loop never ran or DebtAllocation
                    // returned an empty id. Then the whole surplus and escrow go to savings.
                    savingsAmount = income + monthEscrowTotal;
                    residualAmount = 0;
                }

                // A shallow clone gives an empty container of the same name to collect future
                // balances of debts not paid off.
                XmlNode notPaidOffDebts = debtsLeftToClear.CloneNode(false);
                // The months count is truncated, so a sum of 4.7 dates balances 4 months ahead.
                // With no allocation pass, sum is still MinValue and today is used.
                DateTime balanceDate = (sum != float.MaxValue && sum != float.MinValue) ? today.AddMonths(((int)sum)) : today;

                // Process remaining debts
                foreach (XmlNode node in debtsLeftToClear.ChildNodes)
                {
                    // Update debts left to pay list
                    int rowIndex = debtPayment.Rows.Add();
                    DataGridViewRow row = debtPayment.Rows[rowIndex];
                    string name = node.SelectSingleNode("payee").InnerText;
                    row.Cells[0].Value = name;

                    string uid = node.Attributes["id"].Value;
                    // The last debt returned by the loop, if still unpaid, gets the remaining
                    // residual on top of its minimum. For example, 150 + 630 gives 780. The
                    // residual is then zeroed so only this debt receives it.
                    if (uid == clearedDebtUid)
                    {
                        float minPayment = float.Parse(node.Attributes["min"].Value);
                        newMinimums = minPayment + residualAmount;
                        float payOff = minPayment - AssignedCCExpenseOnCreditCard(name);
                        row.Cells[1].Value = CurrencyFormat(newMinimums - payOff);
                        row.Cells[2].Value = CurrencyFormat(newMinimums);
                        row.Cells[3].Value = DateTime.Parse(node.Attributes["dueDate"].Value).ToString("d MMM");
                        totalMinPayments += newMinimums;
                        residualAmount = 0;
                    }
                    else
                    {
                        float minPayment = float.Parse(node.Attributes["min"].Value);
                        newMinimums = minPayment;
                        float payOff = minPayment - AssignedCCExpenseOnCreditCard(name);
                        // The payoff column for other debts equals the card expense assigned to
                        // them, since it is minimum less (minimum less assigned).
                        row.Cells[1].Value = CurrencyFormat(minPayment - payOff);
                        row.Cells[2].Value = CurrencyFormat(minPayment);
                        row.Cells[3].Value = DateTime.Parse(node.Attributes["dueDate"].Value).ToString("d MMM");

                        float gainedIncome = 0;
                        // A non-null future balance is kept in notPaidOffDebts, and otherwise
                        // gainedIncome is added to totalMinPayments.
                        XmlNode futureBalance = ComputeFutureBalance(node, balanceDate, today, ref gainedIncome);
                        if (futureBalance != null)
                            notPaidOffDebts.AppendChild(futureBalance);
                        else
                            totalMinPayments += gainedIncome;
                    }
                    DateTime dueDate = DateTime.Parse(node.Attributes["dueDate"].Value);
                    if (DateTime.Compare(dueDate, DateTime.Today) >= 0)
                    {
                        row.Cells[3].Style.ForeColor = Color.Black;
                    }
                    else
                    {
                        row.Cells[3].Style.ForeColor = Color.Red;
                    }
                    float expenseValue = CCExpenseValue(name);
                    XmlNode item = minimumsNode.SelectSingleNode("./debt[@id = '" + uid + "']");
                    // Each debt is projected with the payment its row shows.
                    NewBalance(ref item, today, newMinimums, expenseValue);
                    AddUpdatePredictedDebtItem(item, uid);
                }
                // Update column sorting in case new rows were added
                if (debtPayment.SortedColumn != null)
                {
                    debtPayment.Sort(debtPayment.SortedColumn,
                                (debtPayment.SortOrder == System.Windows.Forms.SortOrder.Ascending ? ListSortDirection.Ascending : ListSortDirection.Descending));
                }
                // A residual remains only when no unpaid debt absorbed it, so it moves to savings.
                if (residualAmount > 0)
                    savingsAmount += residualAmount;

                // Without reserves, a single suggestion row carries the savings amount and
                // withdrawal. Otherwise ComputeSavings fills the results grid from the reserves
                // node.
                if (reserves.Count == 0)
                {
                    int rowIndex = results.Rows.Add();
                    DataGridViewRow row = results.Rows[rowIndex];
                    row.Cells[0].Value = "Open new savings account";
                    row.Cells[1].Value = CurrencyFormat(savingsAmount);
                    row.Cells[2].Value = CurrencyFormat(savingsWithdrawal);
                }
                else
                {
                    ComputeSavings(reservesNode, savingsWithdrawal, savingsAmount, results);
                }

                // Display debt grade summary
                float ratio = ((monthPaymentTotal + expenseLessCC) > 0) ?
                    ((monthAssetTotal + savingsAmount) / (monthPaymentTotal + expenseLessCC)) : 0;
                RenderCurrentScoreCard(ratio, monDebtRatio, monExpenseRatio);
            }

            // Display monthly character summary
            RenderRatioCharts(expenses, debts, today, monExpenseRatio, monDebtRatio);
        }

        /// <summary>
        /// Empties both analysis charts and gives them titles, a date X axis and a logarithmic
        /// currency Y axis. AxisChange recalculates the scales and Invalidate schedules a repaint,
        /// and the debt chart is set up before the savings chart.
        /// </summary>
        private void ClearAnalysisCharts()
        {
            // Debt chart
            GraphPane pane = debtChart.GraphPane;
            pane.CurveList.Clear();
            pane.Title.Text = "Debt pay down";
            pane.XAxis.Title.Text = "Date";
            pane.YAxis.Title.Text = "Balance";
            pane.XAxis.Type = AxisType.Date;
            pane.XAxis.Scale.FontSpec.Size = 20;
            pane.YAxis.Scale.FontSpec.Size = 20;
            pane.XAxis.Title.FontSpec.Size = 26;
            pane.YAxis.Title.FontSpec.Size = 26;
            pane.Title.FontSpec.Size = 26;
            pane.Legend.FontSpec.Size = 24;
            pane.YAxis.Type = AxisType.Log;
            // "c0" shows values as currency in the current culture with no decimals.
            pane.YAxis.Scale.Format = "c0";

            pane.YAxis.Scale.Align = AlignP.Inside;
            // Labels show full values rather than powers of ten.
            pane.YAxis.Scale.IsUseTenPower = false;
            debtChart.AxisChange();
            debtChart.Invalidate();

            // CreditChart
            pane = creditChart.GraphPane;
            pane.CurveList.Clear();
            pane.Title.Text = "Savings balances";
            pane.XAxis.Title.Text = "Date";
            pane.YAxis.Title.Text = "Balance";
            pane.XAxis.Type = AxisType.Date;
            pane.XAxis.Scale.FontSpec.Size = 20;
            pane.YAxis.Scale.FontSpec.Size = 20;
            pane.XAxis.Title.FontSpec.Size = 26;
            pane.YAxis.Title.FontSpec.Size = 26;
            pane.Title.FontSpec.Size = 26;
            pane.Legend.FontSpec.Size = 24;
            pane.YAxis.Type = AxisType.Log;
            pane.YAxis.Scale.Format = "c0";

            pane.YAxis.Scale.Align = AlignP.Inside;
            pane.YAxis.Scale.IsUseTenPower = false;
            creditChart.AxisChange();
            creditChart.Invalidate();
        }

        /// <summary>
        /// Returns the curve's label whatever point is hovered, so a tooltip names the series
        /// rather than a value.
        /// </summary>
        private string RatioToolTipHandler(ZedGraphControl sender, GraphPane pane, CurveItem curve, int iPt)
        {
            return curve.Label.Text;
        }

        /// <summary>
        /// Empties the expense and debt ratio panes and titles each with its ratio as a whole
        /// percent, truncated, so 0.456 shows 45%. Axis titles and gaps are hidden so the chart
        /// fills the pane, and each legend floats in a vertical list at the top left.
        /// </summary>
        private void ClearRatioCharts(float expenseRatio, float debtRatio)
        {
            GraphPane pane = this.expenseRatio.GraphPane;
            pane.CurveList.Clear();
            pane.Title.Text = "Expense ratio: " + ((int)(expenseRatio * 100)).ToString() + "%";
            pane.Title.FontSpec.Size = 24;
            pane.Legend.FontSpec.Size = 16;
            pane.Legend.IsHStack = false;
            pane.Legend.Position = LegendPos.Float;
            // The legend is anchored 2.5% from the left and 5% from the top of the pane.
            pane.Legend.Location = new Location(0.025, 0.05, CoordType.PaneFraction, AlignH.Left, AlignV.Top);
            // Only the expense pane resets its Y scale format to the default.
            pane.YAxis.Scale.Format = "";
            pane.XAxis.AxisGap = 0;
            pane.YAxis.AxisGap = 0;
            pane.XAxis.Title.IsVisible = false;
            pane.XAxis.Title.Gap = 0;
            pane.YAxis.Title.Gap = 0;
            pane.YAxis.Title.IsVisible = false;
            this.expenseRatio.AxisChange();
            this.expenseRatio.Invalidate();

            pane = this.debtRatio.GraphPane;
            pane.CurveList.Clear();
            pane.Title.Text = "Debt ratio: " + ((int)(debtRatio * 100)).ToString() + "%";
            pane.Title.FontSpec.Size = 24;
            pane.Legend.FontSpec.Size = 16;
            pane.Legend.IsHStack = false;
            pane.Legend.Position = LegendPos.Float;
            pane.Legend.Location = new Location(0.025, 0.05, CoordType.PaneFraction, AlignH.Left, AlignV.Top);
            pane.XAxis.AxisGap = 0;
            pane.YAxis.AxisGap = 0;
            pane.XAxis.Title.IsVisible = false;
            pane.XAxis.Title.Gap = 0;
            pane.YAxis.Title.Gap = 0;
            pane.YAxis.Title.IsVisible = false;
            this.debtRatio.AxisChange();
            this.debtRatio.Invalidate();
        }
    }
}
