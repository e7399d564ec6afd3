/*
 * Projects debt payoff and savings balances for a debt manager by reading and rewriting string
 * attributes such as balance, min, apr, interval and limit on XML debt and asset nodes. Fixed-rate
 * debts use annuity formulas, and credit cards use each item's own monthly interest. Payoff loops
 * over the remaining debts: DebtAllocation picks the next debt to target, ComputeFutureBalance
 * moves every other debt forward to the end of that debt's payoff months, and freed minimum
 * payments return as extra income while InterestPaid adds up cost. The credit card expense
 * allocators fill the shared _creditCardExpenses Hashtable, keyed by card name, which the assign
 * and lookup helpers read afterwards, so allocation has to run before them. The savings routines
 * split a withdrawal across assets taken in APR-keyed list order and give a whole contribution to
 * a single asset.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using ZedGraph;

#endregion

namespace DebtManager {
    public partial class Form1 : Form {
        /// <summary>
        /// Advances one debt by a single payment period and writes the results into the XML. A debt
        /// without items grows by APR divided by its interval count, then loses currentPayment and
        /// gains constantExpense, floored at zero. A credit card uses only its Purchases and Promo
        /// purchases items. The payment first covers their summed monthly interest, and the
        /// lowest-APR item takes the rest of the payment plus the expense. Any overshoot spills
        /// into the other items, and min is reset to 4% of the new total plus the next month's
        /// interest. The returned value is the new total balance.
        /// </summary>
        private float NewBalance(ref XmlNode debt, DateTime today, float currentPayment, float constantExpense)
        /*
         * Return new balance
         */
        {
            // Any item, of any type, marks the debt as a credit card; in the card branch this list
            // is replaced by a filtered query.
            XmlNodeList items = debt.SelectNodes("./items/item");
            float newBalance = 0.0f;

            if (items.Count == 0)
                /*
                 * non cc debts
                 */
            {
                float balance = float.Parse(debt.Attributes["balance"].Value);
                // Without an interval attribute the debt is treated as having 12 payments per
                // year.
                float period = debt.Attributes["interval"] == null
                                   ? 12.0f
                                   : float.Parse(debt.Attributes["interval"].Value);
                // FixedRateAPR yields a percentage, so dividing by 100 gives a fraction: 6 becomes
                // 0.06, or 0.005 per period at 12 periods.
                float apr = FixedRateAPR(ref debt, today, true) / 100;
                float apr_per_period = apr / period;

                // Example: balance 1000 at 12% APR over 12 periods gives a 1% rate, so 1000 * 1.01
                // - 200 payment + 50 expense = 860.
                newBalance = balance*(1.0f + apr_per_period) - currentPayment + constantExpense;
                // An overpayment leaves the balance at zero; the excess is not carried anywhere.
                if (newBalance < 0)
                    newBalance = 0;
                debt.Attributes["balance"].Value = newBalance.ToString();
            }
            else {
                float interest = 0.0f;
                float totalBalance = 0.0f;
                XmlNode minAprItem = null;
                float minApr = float.MaxValue;

                // Items of other types are left out of the interest, the total and the rebalancing
                // below, so the returned balance covers only these two types. If none match,
                // minAprItem stays null and the min attribute is not updated.
                items = debt.SelectNodes("./items/item[@type = 'Purchases' or @type = 'Promo purchases']");

                foreach (XmlNode item in items) {
                    float apr = CCItemAPR(item, today)/100;
                    float balance = float.Parse(item.Attributes["balance"].Value);
                    float period = 12.0f;
                    // Card interest always uses 12 periods a year, whatever interval the debt
                    // carries.
                    float interest_i = balance*(apr/period);

                    totalBalance += balance;
                    interest += interest_i;
                    // The strict comparison keeps the first item in document order when APRs tie.
                    if (apr < minApr) {
                        minApr = apr;
                        minAprItem = item;
                    }
                } // foreach

                // The payment first covers the summed interest, and only the rest reduces
                // principal. Example: items totalling 2000 with 30 of interest, payment 100 and
                // expense 40 give 2000 - 70 + 40 = 1970.
                newBalance = totalBalance - (currentPayment - interest) + constantExpense;

                if (newBalance < 0)
                    newBalance = 0;

                if (minAprItem != null) {
                    float item_balance = float.Parse(minAprItem.Attributes["balance"].Value);
                    // The whole net payment is charged against this one item, so it can go
                    // negative before the spill below.
                    float item_newBalance = item_balance - (currentPayment - interest);
                    float negativeBalance = 0.0f;

                    //
                    // Readjust min APR cc item based on amount paid and biggest expense of the month
                    //
                    if (item_newBalance < 0.0f) {
                        // The overshoot is kept as negativeBalance, to be taken from the other
                        // items in the second loop.
                        negativeBalance = -item_newBalance;
                        item_newBalance = 0.0f;
                    }

                    // The expense is added after the zero floor, so a fully paid item ends holding
                    // exactly constantExpense.
                    item_newBalance += constantExpense;
                    minAprItem.Attributes["balance"].Value = item_newBalance.ToString();

                    // The 4% base uses the floored total from before the spill, which already
                    // counts the full payment.
                    float newMin = newBalance*0.04f;

                    // Interest is summed again from the adjusted balances, so the new min reflects
                    // what each item holds after the spill.
                    interest = 0.0f;

                    //
                    // Recompute credit card debt min. payment
                    //
                    foreach (XmlNode item in items) {
                        float apr = CCItemAPR(item, today)/100;
                        float balance = float.Parse(item.Attributes["balance"].Value);

                        // The check against constantExpense stops the spill from being taken back
                        // out of an item whose balance now equals the expense. That item is
                        // usually minAprItem itself, which has just been set to 0 plus the expense.
                        if (balance != constantExpense && constantExpense > 0.0f && negativeBalance > 0.0f) {
                            // The spill walks items in document order. Example: a spill of 30
                            // against an item holding 20 sets that item to 0 and carries 10 to the
                            // next item.
                            balance -= negativeBalance;
                            if (balance < 0.0f) {
                                negativeBalance = -balance;
                                balance = 0.0f;
                            }
                            else
                                negativeBalance = 0.0f;

                            item.Attributes["balance"].Value = balance.ToString();
                        }
                        else if (constantExpense == 0.0f && negativeBalance > 0.0f) {
                            balance -= negativeBalance;
                            if (balance < 0.0f) {
                                negativeBalance = -balance;
                                balance = 0.0f;
                            }
                            else
                                negativeBalance = 0.0f;

                            item.Attributes["balance"].Value = balance.ToString();
                        }

                        float period = 12.0f;

                        // Every filtered item contributes interest, whether or not the spill
                        // touched it.
                        interest += balance*(apr/period);
                    }

                    // Example: a new balance of 1970 and 25 of recomputed interest give a min of
                    // 78.8 + 25 = 103.8.
                    debt.Attributes["min"].Value = (newMin + interest).ToString();
                } // if minAprItem
            } // if items

            // For cards this is the floored total from the first pass; the spill only moves
            // amounts between items and does not change it.
            return newBalance;
        }

        //
        // Assosciate a matching expense with a credit card min. payment
        //
        private float AssignCCExpenseToCreditCardMinPayments(XmlNode debts) {
            // Adds each card's allocated paydown from _creditCardExpenses to the min of the debt
            // whose payee matches the card name. It returns the sum of paydowns for cards with no
            // matching debt. The table must be filled by AllocateCCExpense or
            // AllocatePeriodCCExpense first, and each call adds the paydown again on top of
            // whatever min is already stored.
            float sum = 0.0f;

            foreach (DictionaryEntry entry in _creditCardExpenses) {
                // The key goes through XPathLiteral before it is placed in the predicate on the
                // payee child element; only the first matching debt receives the paydown.
                XmlNode debt = debts.SelectSingleNode("./debt[payee=" + XPathLiteral(entry.Key.ToString()) + "]");

                if (debt != null) {
                    float min = float.Parse(debt.Attributes["min"].Value);
                    debt.Attributes["min"].Value = (min + ((ccExpense) entry.Value).paydown).ToString();
                }
                else
                    sum += ((ccExpense) entry.Value).paydown;
            } // foreach

            return sum;
        }

        /// <summary>
        /// Sums paydown for entries whose key equals the given card name under a case-sensitive
        /// culture comparison. Hashtable keys are unique, so the result is that card's paydown, or
        /// 0 when the card has no entry.
        /// </summary>
        private float AssignedCCExpenseOnCreditCard(string key) {
            float sum = 0.0f;

            foreach (DictionaryEntry entry in _creditCardExpenses) {
                if (string.Compare(entry.Key.ToString(), key) == 0) {
                    sum += ((ccExpense) entry.Value).paydown;
                }
            }

            return sum;
        }

        /// <summary>
        /// Simulates paying debts off one at a time. Each pass splits gainedIncome into an amount
        /// set aside and an extra payment, asks DebtAllocation for the target debt and its payoff
        /// months, moves the date by those months and projects every other debt to the new date.
        /// The target, and any debt whose projection reaches zero, leave the set, and their
        /// payments join gainedIncome for the next pass, so the extra payment grows as debts
        /// disappear. The loop ends when no debt is left; interestPaid is only ever added to.
        /// </summary>
        private DateTime Payoff(
            DateTime basePayoffDate, // current debt payoff DateTime
            DateTime today, // base DateTime
            XmlNode debts, // all debts w/current balances
            float comfortLevel,
            float maxSavingsApr,
            float baseGainedIncome,
            int assetCount,
            ref float interestPaid)
        /*
         * return debt free DateTime
         */
        {
            DateTime projectedDebtFreeDate = basePayoffDate;
            // The shallow clone is an empty container of the same element that collects the
            // survivors of each pass. The deep clone is the working set, so the caller's debts are
            // not changed.
            XmlNode newDebts = debts.CloneNode(false);
            XmlNode remainingDebts = debts.CloneNode(true);

            float gainedIncome = baseGainedIncome;

            do {
                float allocationAmount;

                // Example: with gained income 1000, comfort level 0.5 and no assets, 500 is kept
                // and 500 goes to the extra payment. With assets and comfort level 0, 1000 * 0.9 *
                // 0.25 = 225 is kept and 775 goes to the extra payment.
                if (assetCount == 0)
                    allocationAmount = gainedIncome * comfortLevel;
                else
                    allocationAmount = gainedIncome*0.90f*(comfortLevel == 0.0f ? 0.25f : comfortLevel);
                    // budget 10% for emergencies
                float extraDebtPayment = gainedIncome - allocationAmount;
                // float.MaxValue is the sentinel that DebtAllocation leaves when no debt
                // qualifies.
                float intervalInMonths = float.MaxValue;

                //
                // Next debt in line
                //  - allocate monthly disposable income on top of debt min. payment
                //
                string key = DebtAllocation(remainingDebts, today, extraDebtPayment, maxSavingsApr, false, ref intervalInMonths);

                DateTime newToday;
                // With no target, the date jumps ten years without moving projectedDebtFreeDate,
                // and every debt is projected to that date; only debts whose projection reaches
                // zero leave the set.
                if (intervalInMonths == float.MaxValue)
                    newToday = today.AddYears(10);
                else {
                    // DebtAllocation has already rounded the interval up, so the cast drops
                    // nothing; an interval of 3 moves both dates by 3 months.
                    newToday = today.AddMonths((int) intervalInMonths);
                    projectedDebtFreeDate = projectedDebtFreeDate.AddMonths((int) intervalInMonths);
                }

                //
                // All other debts
                //
                foreach (XmlNode debt in remainingDebts.SelectNodes("./debt")) {
                    // The target is never appended to newDebts, so it is treated as paid off by
                    // the end of the interval.
                    if (debt.Attributes["id"].Value != key) {
                        float minPayment = 0.0f;
                        // minPayment receives the debt's min only when ComputeFutureBalance
                        // returns null for a debt projected to zero.
                        XmlNode newDebt = ComputeFutureBalance(debt, newToday, today, ref minPayment);

                        if (newDebt != null) {
                            newDebts.AppendChild(newDebt);
                        }
                        else {
                            gainedIncome += minPayment;
                            // Interest is counted only for debts leaving the set in this pass,
                            // with no extra payment over the interval.
                            interestPaid += InterestPaid(debt, today, 0.0f, intervalInMonths);
                        }
                    } // if first in line
                    else {
                        // The target's min and the extra it received both become income for later
                        // passes.
                        gainedIncome += float.Parse(debt.Attributes["min"].Value) + extraDebtPayment;
                        interestPaid += InterestPaid(debt, today, extraDebtPayment, intervalInMonths);
                    }
                } // foreach debt

                // Survivors become the next working set, and clearing newDebts lets the same
                // container collect the following pass.
                remainingDebts = newDebts.CloneNode(true);
                newDebts.RemoveAll();
                // Later passes project from the end of this interval.
                today = newToday;
            } while (remainingDebts.HasChildNodes);

            return projectedDebtFreeDate;
        }

        /// <summary>
        /// Formats with the current culture's currency pattern.
        /// </summary>
        private string CurrencyFormat(float number) {
            return String.Format("{0:c}", number);
        }

        /// <summary>
        /// The string is parsed with the current culture first, so a value it cannot parse throws
        /// FormatException.
        /// </summary>
        private string CurrencyFormat(string number) {
            return String.Format("{0:c}", float.Parse(number));
        }

        /// <summary>
        /// Sums the min attribute of each node; an empty list gives 0.
        /// </summary>
        private float CurrentMinPayments(XmlNodeList items) {
            float sum = 0.0f;

            foreach (XmlNode item in items)
                sum += float.Parse(item.Attributes["min"].Value);

            return sum;
        }

        /// <summary>
        /// Returns the card's accumulated charge total, not the part paid down, or 0 for a card
        /// with no entry.
        /// </summary>
        private float CCExpenseValue(string key) {
            return _creditCardExpenses.ContainsKey(key) ? ((ccExpense) _creditCardExpenses[key]).value : 0.0f;
        }

        // keyed by payment $amount
        private void SortExpenses(XmlNodeList expenses) {
            // The list is rebuilt from scratch, with each amount computed for the real current
            // date rather than a simulated one.
            _sortedExpenses.Clear();

            foreach (XmlNode expense in expenses) {
                float value = CurrentMonthRatioExpense(expense, DateTime.Today);
                Expense item = new Expense();

                item.payment = value;
                item.item = expense;
                _sortedExpenses.Add(value, item);
            } // foreach
        }

        // keyed by payment $amount
        private void SortDebts(XmlNodeList debts) {
            // The list is rebuilt from scratch, with each debt's min attribute as the key.
            _sortedDebts.Clear();

            foreach (XmlNode debt in debts) {
                float value = float.Parse(debt.Attributes["min"].Value);
                Debt item = new Debt();

                item.minPayment = value;
                item.item = debt;
                _sortedDebts.Add(value, item);
            } // foreach
        }

        /*
 * Returns amount allocated to debt
 */
        private float AllocateCCExpense(
            XmlNodeList expenses,
            DateTime today,
            float availableCash,
            ref bool allExpensesAllocated, // availableCash satisfies charges, else false
            bool newHash // delete and create new Hashtable
            )
        /*
         * Available cash comes from budget allocation
         * Actual cc match credit from savings is assigned to the appropriate card at the end
         */
        {
            // Computes each expense's charge for the month of today, as occurrences times amount,
            // and lists the charges keyed by value. A second pass adds each charge to its card's
            // entry in _creditCardExpenses and pays it from availableCash while cash lasts. What
            // cash cannot cover is added to the returned total. Example: cash 300 with charges of
            // 200 then 150 covers the 200, pays 100 of the 150 and returns 50, and
            // allExpensesAllocated ends false.
            DuplicateSortedList<float, ccExpense> descSortedList = new DuplicateSortedList<float, ccExpense>();

            // With newHash false, the charges and paydowns add onto entries left by an earlier
            // call.
            if (newHash)
                _creditCardExpenses = new Hashtable();
            // Starts true and is set false by any charge that is not fully covered.
            allExpensesAllocated = true;

            float debt = 0.0f;

            //
            // Go thru expenses once
            //  - calulate monthly expected charge and order expenses in desc order by monthly charge
            //
            foreach (XmlNode expense in expenses) {
                float charges = 0.0f;
                float intervalAmount = float.Parse(expense.Attributes["amount"].Value);
                string interval = expense.Attributes["interval"].Value;
                string intervalStart = expense.Attributes["dueMonth"].Value;

                // An interval string matching no case leaves charges at 0; the expense still gets
                // a card entry with nothing added.
                switch (interval) {
                    case "Daily":
                        charges = DailyIntervalsPerMonth(intervalStart, today);
                        break;
                    case "Weekly":
                        charges = WeeklyIntervalsPerMonth(intervalStart, today);
                        break;
                    case "Bi-Weekly":
                        charges = BiWeeklyIntervalsPerMonth(intervalStart, today);
                        break;
                    case "Half monthly":
                        // Half monthly and Monthly use fixed counts, whatever the start month or
                        // the date.
                        charges = 2.0f;
                        break;
                    case "Monthly":
                        charges = 1.0f;
                        break;
                    case "Quarterly":
                        charges = QuarterlyIntervals(intervalStart, today);
                        break;
                    case "Yearly":
                        charges = AnnualIntervals(intervalStart, today);
                        break;
                    case "One time":
                        charges = OneTimeInterval(intervalStart, today);
                        break;
                }

                ccExpense expenseItem = new ccExpense();

                // Expenses naming the same card in ccName merge into one table entry in the second
                // pass.
                expenseItem.id = expense.SelectSingleNode("ccName").InnerText;
                expenseItem.value = charges*intervalAmount;
                descSortedList.Add(expenseItem.value, expenseItem);
            } // foreach

            //
            // Process credit card expenses in desc order
            //
            foreach (KeyValuePair<float, ccExpense> entry in descSortedList) {
                string item = entry.Value.id;
                bool newItem = false;
                ccExpense newExpense;

                if (!_creditCardExpenses.ContainsKey(item)) {
                    newExpense = new ccExpense();
                    newExpense.id = item;
                    newItem = true;
                }
                else
                    newExpense = (ccExpense) _creditCardExpenses[item];

                newExpense.value += entry.Value.value;

                // Once cash is gone, every remaining charge goes wholly to the returned amount.
                if (availableCash <= 0.0f) {
                    debt += entry.Value.value;
                    allExpensesAllocated = false;
                }
                else if (availableCash >= entry.Value.value) {
                    availableCash -= entry.Value.value;
                    newExpense.paydown += entry.Value.value;
                }
                else {
                    // A partly covered charge uses up the remaining cash, and only its shortfall
                    // is returned.
                    debt += entry.Value.value - availableCash;
                    newExpense.paydown += availableCash;
                    availableCash = 0.0f;
                    allExpensesAllocated = false;
                }

                // Hashtable.Add throws ArgumentException on an existing key, so an existing entry
                // is removed before the updated one is stored.
                if (!newItem)
                    _creditCardExpenses.Remove(item);
                _creditCardExpenses.Add(item, newExpense);
            } // foreach

            return debt;
        }

        private float AllocatePeriodCCExpense(
            XmlNodeList expenses,
            DateTime today,
            float availableCash,
            ref bool allExpensesAllocated, // availableCash satisfies charges, else false
            bool newHash // delete and create new Hashtable
            )
        /*
         * Available cash comes from budget allocation
         * Actual cc match credit from savings is assigned to the appropriate card at the end
         */
        {
            // Does the same allocation as AllocateCCExpense but counts occurrences with the
            // InPeriod helpers instead of the per-month ones. It also skips charges of zero, so a
            // card with nothing due in the period gets no new table entry.
            DuplicateSortedList<float, ccExpense> descSortedList = new DuplicateSortedList<float, ccExpense>();

            if (newHash)
                _creditCardExpenses = new Hashtable();
            allExpensesAllocated = true;

            float debt = 0.0f;

            //
            // Go thru expenses once
            //  - calulate monthly expected charge and order expenses in desc order by monthly charge
            //
            foreach (XmlNode expense in expenses) {
                float charges = 0.0f;
                float intervalAmount = float.Parse(expense.Attributes["amount"].Value);
                string interval = expense.Attributes["interval"].Value;
                string intervalStart = expense.Attributes["dueMonth"].Value;

                switch (interval) {
                    case "Daily":
                        charges = DailyInPeriod(intervalStart, today);
                        break;
                    case "Weekly":
                        charges = WeeklyInPeriod(intervalStart, today);
                        break;
                    case "Bi-Weekly":
                        charges = BiWeeklyInPeriod(intervalStart, today);
                        break;
                    case "Half monthly":
                        charges = 2.0f;
                        break;
                    case "Monthly":
                        charges = 1.0f;
                        break;
                    case "Quarterly":
                        charges = QuarterlyInPeriod(intervalStart, today);
                        break;
                    case "Yearly":
                        charges = AnnualInPeriod(intervalStart, today);
                        break;
                    case "One time":
                        charges = OneTimeInPeriod(intervalStart, today);
                        break;
                }

                ccExpense expenseItem = new ccExpense();

                expenseItem.id = expense.SelectSingleNode("ccName").InnerText;
                expenseItem.value = charges*intervalAmount;
                descSortedList.Add(expenseItem.value, expenseItem);
            } // foreach

            //
            // Process credit card expenses in desc order
            //
            foreach (KeyValuePair<float, ccExpense> entry in descSortedList) {
                // A zero charge leaves the table, the cash and allExpensesAllocated unchanged.
                if (entry.Value.value != 0.0f) {
                    string item = entry.Value.id;
                    bool newItem = false;
                    ccExpense newExpense;

                    if (!_creditCardExpenses.ContainsKey(item)) {
                        newExpense = new ccExpense();
                        newExpense.id = item;
                        newItem = true;
                    }
                    else
                        newExpense = (ccExpense) _creditCardExpenses[item];

                    newExpense.value += entry.Value.value;

                    // Cash is handled as in the monthly version: full cover, partial cover with
                    // the shortfall returned, or everything to the returned amount once cash is
                    // spent.
                    if (availableCash <= 0.0f) {
                        debt += entry.Value.value;
                        allExpensesAllocated = false;
                    }
                    else if (availableCash >= entry.Value.value) {
                        availableCash -= entry.Value.value;
                        newExpense.paydown += entry.Value.value;
                    }
                    else {
                        debt += entry.Value.value - availableCash;
                        newExpense.paydown += availableCash;
                        availableCash = 0.0f;
                        allExpensesAllocated = false;
                    }

                    if (!newItem)
                        _creditCardExpenses.Remove(item);
                    _creditCardExpenses.Add(item, newExpense);
                } // if
            } // foreach

            return debt;
        }

        // returns debt id
        private string DebtAllocation(
            XmlNode debts,
            DateTime today,
            float extra, // disposable income
            float savingsApr,
            bool excludeCC, // exclude cc debts (e.g. opps first credit line used avoidance algo)
            ref float payoffPeriod) // in months
        {
            // Among debts whose EffectiveAPR is above the opportunity rate, chooses the one
            // PayOffPeriod says clears soonest with extra added to its min. It returns that debt's
            // id and passes the period back through the ref argument. If none qualify, the key is
            // empty and the period stays float.MaxValue, which Payoff checks for.
            XmlNodeList nodeList = debts.SelectNodes("./debt");
            string key = string.Empty;
            // Debts at or below the larger of the savings APR and 2% are never chosen: savings at
            // 1.5% give a 2% floor, and savings at 5% give 5%.
            float oppsRate = Math.Max(savingsApr, 2.0f);

            payoffPeriod = float.MaxValue;
            foreach (XmlNode debt in nodeList)
                if (!excludeCC || debt.SelectNodes("./items/item").Count == 0) {
                    if (EffectiveAPR(debt, today) > oppsRate) {
                        float period = PayOffPeriod(debt, today, extra);

                        // The strict comparison keeps the earlier debt on ties. A debt whose min
                        // plus extra already covers its balance gets period 0 and wins.
                        if (period < payoffPeriod) {
                            payoffPeriod = period;
                            key = debt.Attributes["id"].Value;
                        }
                    }
                }

            // The ceiling of float.MaxValue is the same value, so the no-target sentinel survives
            // the rounding.
            payoffPeriod = (float) Math.Ceiling(payoffPeriod); // convert decimal period to an integer 2.1 -> 3; 3.8 -> 4

            return key;
        }

        private float DebtBalance(XmlNode debt) {
            // A debt with items is a credit card, and its balance is the sum over all its items of
            // any type; otherwise the debt's own balance attribute is used.
            XmlNodeList ccItems = debt.SelectNodes("./items/item");
            float balance = 0.0f;

            if (ccItems.Count == 0)
                balance = float.Parse(debt.Attributes["balance"].Value);
            else
                foreach (XmlNode ccItem in ccItems)
                    balance += float.Parse(ccItem.Attributes["balance"].Value);

            return balance;
        }

        private float TotalCreditLimit(XmlNode debts) {
            // Sums limit minus item balances for every debt that has items. Debts without items
            // add nothing, and a card over its limit reduces the total.
            XmlNodeList nodeList = debts.SelectNodes("./debt");
            float creditLimit = 0.0f;

            foreach (XmlNode debt in nodeList) {
                XmlNodeList items = debt.SelectNodes("./items/item");

                if (items.Count > 0) {
                    float balance = 0.0f;

                    foreach (XmlNode item in items)
                        balance += float.Parse(item.Attributes["balance"].Value);

                    creditLimit += float.Parse(debt.Attributes["limit"].Value) - balance;
                } // if
            }

            return creditLimit;
        }

        private void ComputeSavings(
            XmlNode assets,
            float withdrawal,
            float contribution,
            DataGridView view)
        /*
         * Affect assets balance with withdrawal and contributions from checking
         * Produce savings preview from assset balance + withdrawal - contribution
         */
        {
            // Builds a preview only: it adds one grid row per asset with name, contribution and
            // withdrawal, and writes nothing back to the XML. Assets are read into a list keyed by
            // APR, and the withdrawal is taken from them in that list's order. The whole
            // contribution goes to the first asset of a second list ordered by the DescFloat
            // comparer. Rows are added in the first list's order.
            DuplicateSortedList<float, savingsAccount> assetList = new DuplicateSortedList<float, savingsAccount>();
            DuplicateSortedList<float, savingsAccount> descSortedList
                = new DuplicateSortedList<float, savingsAccount>(new DescFloat());

            foreach (XmlNode asset in assets) {
                string account = asset.SelectSingleNode("account").InnerText;
                float apr = float.Parse(asset.Attributes["apr"].Value);
                float balance = float.Parse(asset.Attributes["balance"].Value);
                savingsAccount item = new savingsAccount();

                item.id = asset.Attributes["id"].Value;
                item.value = balance;
                item.apr = apr;
                item.withdrawal = 0.0f;
                item.contribution = 0.0f;
                item.name = account;
                assetList.Add(item.apr, item);
            } // foreach

            foreach (KeyValuePair<float, savingsAccount> entry in assetList) {
                float balance = entry.Value.value;
                savingsAccount item = entry.Value;

                // Each asset gives up to its balance. Example: a withdrawal of 500 from balances
                // of 300 then 400 takes 300, then 200. If all balances together fall short, the
                // rest is dropped.
                if (withdrawal > 0.0f) {
                    if (balance >= withdrawal) {
                        balance -= withdrawal;
                        item.withdrawal += withdrawal;
                        withdrawal = 0.0f;
                    }
                    else {
                        item.withdrawal += balance;
                        withdrawal -= balance;
                    }
                }

                // Every asset is re-added, with or without a withdrawal, so the second list holds
                // all of them.
                descSortedList.Add(item.apr, item);
            } // foreach

            assetList.Clear();
            // Apply the desciding position contribution to the position list (descSortedList
            foreach (KeyValuePair<float, savingsAccount> entry in descSortedList) {
                savingsAccount item = entry.Value;

                // Only the first asset in DescFloat order receives the contribution; the rest show
                // zero.
                if (contribution > 0.0f) {
                    item.contribution = contribution;
                    contribution = 0.0f;
                }

                assetList.Add(item.apr, item);
            } // foreach

            foreach (KeyValuePair<float, savingsAccount> entry in assetList) {
                savingsAccount item = entry.Value;
                // Rows.Add with no arguments appends an empty row and returns its index; the grid
                // needs at least three columns.
                int index = view.Rows.Add();
                DataGridViewRow row = view.Rows[index];

                row.Cells[0].Value = item.name;
                row.Cells[1].Value = CurrencyFormat(item.contribution);
                row.Cells[2].Value = CurrencyFormat(item.withdrawal);
            } // foreach
        }

        //
        // Compute savings balances and affect xml document with corresponding balance change for each asset
        //
        private void ComputeSavings(
            ref XmlNode assets,
            DateTime today,
            float withdrawal,
            float contribution,
            ref Hashtable creditPoints) {
            // Applies one month to the asset nodes. The withdrawal is split and the contribution
            // placed as in the preview overload. Each asset then gets a month of interest plus
            // contribution minus withdrawal, its balance attribute is rewritten, and a point is
            // appended to its series in creditPoints. Call it once per simulated month, since
            // interest is added on every call.
            DuplicateSortedList<float, savingsAccount> assetList = new DuplicateSortedList<float, savingsAccount>();
            DuplicateSortedList<float, savingsAccount> descSortedList
                = new DuplicateSortedList<float, savingsAccount>(new DescFloat());

            foreach (XmlNode asset in assets) {
                string account = asset.SelectSingleNode("account").InnerText;
                float apr = float.Parse(asset.Attributes["apr"].Value);
                float balance = float.Parse(asset.Attributes["balance"].Value);
                savingsAccount item = new savingsAccount();

                item.id = asset.Attributes["id"].Value;
                item.value = balance;
                item.apr = apr;
                item.withdrawal = 0.0f;
                item.contribution = 0.0f;
                item.name = account;
                assetList.Add(item.apr, item);
            } // foreach

            //
            // Apply desc position withdrawal to position position list
            //
            foreach (KeyValuePair<float, savingsAccount> entry in assetList) {
                savingsAccount item = entry.Value;
                float balance = item.value;

                if (withdrawal > 0.0f) {
                    if (balance >= withdrawal) {
                        balance -= withdrawal;
                        // Withdrawal starts at 0 for every asset, so plain assignment records the
                        // same amount that adding would.
                        item.withdrawal = withdrawal;
                        withdrawal = 0.0f;
                    }
                    else if (balance < withdrawal) {
                        item.withdrawal = balance;
                        withdrawal -= balance;
                    }
                }

                descSortedList.Add(item.apr, item);
            } // foreach

            assetList.Clear();
            //
            // Apply the desciding position contribution to the position list (descSortedList
            //
            foreach (KeyValuePair<float, savingsAccount> entry in descSortedList) {
                savingsAccount item = entry.Value;

                if (contribution > 0.0f) {
                    item.contribution = contribution;
                    contribution = 0.0f;
                }

                assetList.Add(item.apr, item);
            } // foreach

            //
            // For each asset, alter the xml document balance based on withdrawr and contribrution deltas
            //
            foreach (KeyValuePair<float, savingsAccount> entry in assetList) {
                savingsAccount item = entry.Value;
                float balance = item.value;

                // capitalizing interest monthly
                balance += balance*(item.apr/100.0f)/12.0f;

                balance += item.contribution - item.withdrawal;

                // update asset balance
                XmlNode asset = assets.SelectSingleNode("./asset[@id='" + item.id + "']");

                asset.Attributes["balance"].Value = balance.ToString();

                // update net worth point
                PointPairList balancePoints = (PointPairList) creditPoints[item.name];

                // X is the date as an OLE Automation value, and the label carries the formatted
                // balance and the month.
                balancePoints.Add(
                    today.ToOADate(), balance, item.name + " balance of " + CurrencyFormat(balance) + " at "
                                                        + today.ToString("MMM-yyyy"));
            } // foreach
        }

        //
        // Place withdrawal into xml document respective assets
        //
        private float WithdrawFromSavings(ref XmlNode assets, float withdrawal) {
            // Takes the withdrawal from the assets in APR-keyed list order, setting each exhausted
            // asset to "0.00" until one can cover the rest. It returns the part no asset could
            // cover, which is 0 when covered. Example: 500 from balances of 300 then 400 leaves
            // 0.00 and 200 and returns 0. A withdrawal of 0 rewrites the first asset with its own
            // balance and stops.
            DuplicateSortedList<float, savingsAccount> assetList = new DuplicateSortedList<float, savingsAccount>();

            foreach (XmlNode asset in assets) {
                float apr = float.Parse(asset.Attributes["apr"].Value);
                float balance = float.Parse(asset.Attributes["balance"].Value);
                savingsAccount item = new savingsAccount();

                item.id = asset.Attributes["id"].Value;
                item.value = balance;
                item.apr = apr;
                assetList.Add(item.apr, item);
            } // foreach

            foreach (KeyValuePair<float, savingsAccount> entry in assetList) {
                string id = entry.Value.id;
                float balance = entry.Value.value;

                if (balance >= withdrawal) {
                    balance -= withdrawal;
                    withdrawal = 0.0f;

                    XmlNode asset = assets.SelectSingleNode("./asset[@id='" + id + "']");

                    asset.Attributes["balance"].Value = balance.ToString();
                    break;
                }
                withdrawal -= balance;

                XmlNode asset1 = assets.SelectSingleNode("./asset[@id='" + id + "']");

                asset1.Attributes["balance"].Value = "0.00";
            } // foreach

            return withdrawal;
        }

        //
        // Computes the debts balance @ targetDateTime
        // Return updated XML debt node
        // Only compute debts with balances and positive interest rate
        //
        private XmlNode ComputeFutureBalance(XmlNode debt, DateTime date, DateTime today, ref float gainedIncome)
        /*
         * Classic investment for n periods:
         *   final value = b1*(1 + r)^n where r is rate/period
         * Annuities
         *   final value = d*((1 + r)^n - 1)/r where d is deposits
         */
        {
            // Projects one debt from today to date, assuming only its min payment is made each
            // period. It returns a changed deep clone and leaves the given node as it was. Once
            // the debt is paid off it returns null instead, and the ref argument receives the
            // debt's min so the caller can reuse it. Card debts are projected item by item.
            XmlNode newDebt = debt.CloneNode(true);
            XmlNodeList ccItems = newDebt.SelectNodes("./items/item");
            float minPayment = float.Parse(newDebt.Attributes["min"].Value);

            // The ref argument is reset, so a debt that survives reports 0.
            gainedIncome = 0.0f;
            if (ccItems.Count == 0) {
                float balance = float.Parse(newDebt.Attributes["balance"].Value);
                float apr = FixedRateAPR(ref newDebt, today, false) / 100;
                float period = newDebt.Attributes["interval"] == null
                                   ? 12.0f
                                   : float.Parse(newDebt.Attributes["interval"].Value);
                float apr_per_period = apr / period;

                // period (days) per interval
                int intervalDays = 365/(int) period;

                // days to target payment date
                TimeSpan span = date - today;
                // Only whole periods count: 95 days at 30 days per period gives 3. Then 1000 at 1%
                // per period with min 100 ends at 1030.30 - 303.01 = 727.29 after 3 payments.
                float intervals = ((int) span.TotalDays)/intervalDays;
                // Balance after n payments: b(1+r)^n - p((1+r)^n - 1)/r, or b - pn at a zero APR.
                float u = apr_per_period == 0.0f ? balance - minPayment*intervals :
                          balance*(float) Math.Pow(1.0f + apr_per_period, intervals) - minPayment/apr_per_period*
                          ((float) Math.Pow(1.0f + apr_per_period, intervals) - 1.0f);

                //
                // fix as they go positive and create the borrow opportunity
                //
                if (u > 0.0f)
                    newDebt.Attributes["balance"].Value = u.ToString();
                else {
                    // A projection at or below zero frees the whole min for the caller and removes
                    // the debt.
                    gainedIncome += minPayment;
                    newDebt = null;
                }
            }
            else {
                // Card items are sorted by APR, and each item's payment is its own monthly
                // interest. The part of min above the total interest goes to the first item, so
                // the items after it only keep pace with their interest.
                float interest = 0.0f;
                float period = 12.0f;

                XmlNode itemsParentNode = newDebt.SelectSingleNode("./items");
                DuplicateSortedList<float, Payment> descSortedList = new DuplicateSortedList<float, Payment>(
                    ccItems.Count);

                foreach (XmlNode item in ccItems) {
                    float apr = CCItemAPR(item, today)/100;
                    float balance = float.Parse(item.Attributes["balance"].Value);
                    float interest_i = balance*(apr/period);
                    Payment payment = new Payment();

                    payment.interest = interest_i;
                    payment.item = item;
                    descSortedList.Add(apr, payment);

                    interest += interest_i;
                }

                // Example: min 100 with items accruing 20 and 10 leaves 70 extra for the first
                // item. If min is below the total interest, this is negative and the first item's
                // balance grows.
                float remainderAmount = minPayment - interest; // apply remainder to first item

                bool firstItem = true;

                //
                // Process credit card items in desc APR order
                //  - best saving adjustemnt applied to first item
                //
                foreach (KeyValuePair<float, Payment> entry in descSortedList) {
                    XmlNode ccItem = entry.Value.item;
                    float apr = CCItemAPR(ccItem, today)/100;
                    float balance = float.Parse(ccItem.Attributes["balance"].Value);
                    float apr_per_period = apr/period;

                    // period (days) per interval
                    int intervalDays = 365/(int) period;

                    // days to target payment date
                    TimeSpan span = date - today;
                    // Cards use 12 periods, so periods are whole 30-day spans as above.
                    float intervals = ((int) span.TotalDays)/intervalDays;

                    float payment = entry.Value.interest;

                    if (firstItem)
                        payment += remainderAmount;

                    float u = apr_per_period == 0.0f ? balance - payment*intervals :
                              balance*(float) Math.Pow(1.0f + apr_per_period, intervals) -
                              payment/apr_per_period*
                              ((float) Math.Pow(1.0f + apr_per_period, intervals) - 1.0f);
                    // An item is dropped once its projected balance reaches zero.
                    if (u <= 0.0f) {
                        // A paid-off item's interest share adds to the remainder, and firstItem
                        // stays true, so the next item receives all of it.
                        remainderAmount += entry.Value.interest;
                        itemsParentNode.RemoveChild(ccItem);
                    }
                    else {
                        firstItem = false;

                        // The item is replaced by a clone carrying the projected balance.
                        XmlNode newCCItem = ccItem.CloneNode(true);

                        newCCItem.Attributes["balance"].Value = u.ToString();
                        itemsParentNode.ReplaceChild(newCCItem, ccItem);
                    }
                } // foreach

                // check remaining items
                ccItems = newDebt.SelectNodes("./items/item");
                // A card with no items left counts as paid off and frees its min.
                if (ccItems.Count == 0) {
                    gainedIncome += minPayment;
                    newDebt = null;
                }
            }

            return newDebt;
        }

        private void UpdateVariableAprMinPayment(
            ref XmlNode debt,
            DateTime today,
            float newAPR,
            float oldAPR) {
            // Keeps the number of payments left while the rate changes. It solves n from the old
            // APR, balance B and min P as n = -ln(1 - B*r/P) / ln(1 + r), then applies the annuity
            // payment r*B / (1 - (1 + r)^-n) at the new rate. Example: 1000 with min 100 at 12%
            // leaves about 10.59 months, and at 24% the min becomes about 105.7. The old APR must
            // be nonzero and P must exceed B*r, or the logarithm gives no finite count.
            float min = float.Parse(debt.Attributes["min"].Value);
            float balance = float.Parse(debt.Attributes["balance"].Value);
            float period = debt.Attributes["interval"] == null
                               ? 12.0f
                               : float.Parse(debt.Attributes["interval"].Value);
            float apr_per_period = oldAPR/100/period;
            float numberOfPayments = (float) -(Math.Log(1.0f - balance/min*apr_per_period)/
                                               Math.Log(1 + apr_per_period));

            apr_per_period = newAPR/100/period;

            float newMin = apr_per_period*balance/(1 - (float) Math.Pow(1 + apr_per_period, -numberOfPayments));

            debt.Attributes["min"].Value = newMin.ToString();
        }

        //
        // Compute the number of compounding periods (in months) before payoff
        //
        private float PayOffPeriod(XmlNode debt, DateTime today, float extra) {
            // For a debt without items, n follows from n = -ln(1 - B*r/P) / ln(1 + r), with P as
            // min plus extra. Example: 1000 at 1% a period with P of 100 gives about 10.59
            // periods. Cards are handled per item below.
            XmlNodeList ccItems = debt.SelectNodes("./items/item");
            float payoffPeriod = 0.0f;
            float newMin = float.Parse(debt.Attributes["min"].Value) + extra;

            if (ccItems.Count == 0) // not cc debt
            {
                float balance = float.Parse(debt.Attributes["balance"].Value);

                // If min plus extra does not stay below the balance, the period stays 0.
                if (newMin < balance) {
                    float apr = FixedRateAPR(ref debt, today, false) / 100;
                    float period = debt.Attributes["interval"] == null
                                       ? 12.0f
                                       : float.Parse(debt.Attributes["interval"].Value);
                    float apr_per_period = apr / period;

                    payoffPeriod = (float) -(Math.Log(1.0f - balance/newMin*apr_per_period)/
                                             Math.Log(1 + apr_per_period));
                }
            }
            else {
                float accumulatedInterest = 0.0f;
                float totalBalance = 0.0f;

                DuplicateSortedList<float, Payment> descSortedList = new DuplicateSortedList<float, Payment>(
                    ccItems.Count);

                foreach (XmlNode item in ccItems) {
                    float apr = CCItemAPR(item, today)/100;
                    float balance = float.Parse(item.Attributes["balance"].Value);

                    totalBalance += balance;

                    float interval = 12.0f;
                    float interest = balance*(apr/interval);
                    Payment payment = new Payment();

                    payment.interest = interest;
                    payment.item = item;
                    descSortedList.Add(apr, payment);
                    accumulatedInterest += interest;
                }

                //
                // For each item starting from highest interest, progressively till zero out each card
                //  - Once depleted (ie: payment < interest) interest increases
                //
                if (totalBalance > newMin) {
                    // Items are taken in APR-keyed list order, and their periods are summed as if
                    // they were paid one after another. The payment starts at min minus total
                    // interest, and each item adds its own interest, so the last item gets the
                    // whole min. Example: min 100 with interests 20 and 10 gives the first item 90
                    // and the second 100. When the total balance does not exceed min, the period
                    // stays 0.
                    float totalPayment = newMin - accumulatedInterest;

                    foreach (KeyValuePair<float, Payment> entry in descSortedList) {
                        XmlNode item = entry.Value.item;
                        float numberOfPayments = 0;
                        float apr = CCItemAPR(item, today)/100;
                        float balance = float.Parse(item.Attributes["balance"].Value);
                        float interval = 12.0f;

                        totalPayment += entry.Value.interest;

                        numberOfPayments = (float) -(Math.Log(1.0f - balance/totalPayment*(apr/interval))/
                                                     Math.Log(1 + apr/interval));

                        payoffPeriod += numberOfPayments;
                    } // foreach
                } // if
            }

            return payoffPeriod;
        }

        //
        // Compute the interest amount paid after the paymentPeriod (in months)
        //
        private float InterestPaid(XmlNode debt, DateTime today, float targetPayment, float payoffPeriod) {
            // Estimates interest paid on a debt over at most payoffPeriod months, with
            // targetPayment added to its min.
            XmlNodeList ccItems = debt.SelectNodes("./items/item");
            float monthlyMin = targetPayment + float.Parse(debt.Attributes["min"].Value);
            float price = 0.0f;

            if (ccItems.Count == 0) // not cc debt
            {
                float balance = float.Parse(debt.Attributes["balance"].Value);
                float apr = FixedRateAPR(ref debt, today, false) / 100;
                float period = debt.Attributes["interval"] == null
                                   ? 12.0f
                                   : float.Parse(debt.Attributes["interval"].Value);

                // A zero APR adds no interest for a debt without items.
                if (apr > 0.0f) {
                    float apr_per_period = apr / period;
                    float numberOfPayments = (float) -(Math.Log(1.0f - balance/monthlyMin*apr_per_period)/
                                                       Math.Log(1 + apr_per_period));

                    // Payments stop at whichever comes first, payoff or the interval.
                    numberOfPayments = Math.Min(numberOfPayments, payoffPeriod);

                    float compoundFactor = (float) Math.Pow(1 + apr_per_period, numberOfPayments);
                    // interestLeft is the principal paid down: the balance minus the annuity
                    // balance after numberOfPayments. Example: 1000 at 1% with payment 100 for 3
                    // periods ends at 727.29, so 272.71 is principal and 300 - 272.71 = 27.29 is
                    // interest.
                    float interestLeft = balance - (balance*compoundFactor -
                                                    monthlyMin/apr_per_period*(compoundFactor - 1));

                    price += (monthlyMin*numberOfPayments) - interestLeft;
                }
            }
            else {
                float accumulatedInterest = 0.0f;

                DuplicateSortedList<float, Payment> descSortedList = new DuplicateSortedList<float, Payment>(
                    ccItems.Count);

                foreach (XmlNode item in ccItems) {
                    float apr = CCItemAPR(item, today)/100;
                    float balance = float.Parse(item.Attributes["balance"].Value);

                    float interval = 12.0f;
                    float interest = balance*(apr/interval);
                    Payment payment = new Payment();

                    payment.interest = interest;
                    payment.item = item;
                    descSortedList.Add(apr, payment);
                    accumulatedInterest += interest;
                }

                //
                // For each item starting from highest interest, progressively till zero out each card
                //  - Once depleted (ie: payment < interest) interest increases
                //
                {
                    // Card items are walked in APR-keyed list order. The first item gets the min
                    // above total interest plus its own interest. If that clears it before
                    // payoffPeriod, its payment rolls onto the next item, which is first charged
                    // its own interest for the months it waited. Items reached after the roll-over
                    // stops only accrue their monthly interest for the whole payoffPeriod.
                    float remainderAmount = monthlyMin - accumulatedInterest;
                    float balance = 0;

                    bool newEntry = false;
                    float remainingIntervals = float.MaxValue;
                    int count = 0;

                    foreach (KeyValuePair<float, Payment> entry in descSortedList) {
                        XmlNode ccItem = entry.Value.item;
                        float payment = 0.0f;
                        float apr = CCItemAPR(ccItem, today) / 100;
                        float ccBalance = float.Parse(ccItem.Attributes["balance"].Value);
                        float interval = 12.0f;
                        float numberOfPayments = float.MaxValue;

                        if (count == 0 || newEntry) {
                            payment = remainderAmount + entry.Value.interest;
                            numberOfPayments = (float)-(Math.Log(1.0f - ccBalance / payment * (apr / interval)) /
                                            Math.Log(1 + apr / interval));
                            // Capping at the interval means an item not cleared in time is charged
                            // only up to it.
                            numberOfPayments = Math.Min(numberOfPayments, payoffPeriod);

                            // The first item cleared before the interval ends starts the roll-over
                            // and records how many months it took.
                            if (numberOfPayments < payoffPeriod && remainingIntervals == float.MaxValue) {
                                remainingIntervals = numberOfPayments;
                                newEntry = true;
                            }
                            else if (remainingIntervals < float.MaxValue) {
                                // A later item accrues interest while it waits for the earlier
                                // item to clear.
                                price += entry.Value.interest * remainingIntervals;

                                numberOfPayments = Math.Min(numberOfPayments, payoffPeriod - remainingIntervals);
                                if (numberOfPayments < remainingIntervals)
                                    newEntry = true;
                                else
                                    newEntry = false;
                            }

                            // needed to factor in period. (ie: no monthly payments)
                            if (apr > 0.0f)
                            {
                            // balance holds the principal paid down on this item, so payment times
                            // months minus it is the interest.
                            balance = ccBalance - (ccBalance * (float)Math.Pow(1.0f + apr / interval, numberOfPayments) -
                                            payment / (apr / interval) *
                                            ((float)Math.Pow(1.0f + apr / interval, numberOfPayments) - 1.0f));
                                price += payment * numberOfPayments - balance;
                            }
                            else
                            {
                                // At zero APR nothing is added to price.
                                balance = ccBalance - payment * numberOfPayments;
                                price += 0;
                            }
                            //
                            // keep track of change APR & payment for next item
                            //
                            if (newEntry)
                                remainderAmount = payment;
                        }
                        else {
                            // An item outside the roll-over is charged a month of interest for
                            // every month of the interval.
                            price += entry.Value.interest * payoffPeriod;
                        }

                        count++;
                    } // foreach
                }
            }

            // The total is rounded up to a whole unit: 27.29 becomes 28.
            return (float) Math.Ceiling(price);
        } // InterestPaid()

        /// <summary>
        /// Counts the weekdays in the month of today by adding the days before the first full week,
        /// five per full week, and the weekdays after the last one. The offset argument is not used.
        /// </summary>
        private int DailyIntervalsPerMonth(string offset, DateTime today) {
            int charges = 0;
            int month = today.Month;
            bool monday = false;

            //
            // Compute number of days until next monday
            //
            int numberOfBusinessDaysUntilFirstMonday = 0;
            int numberOfWeeklyMondayIntervals = 0;
            int numberOfWeekdaysAfterLastMonday = 0;

            // Moving to the first of the next month and back one day gives the month's last day,
            // for example 29 for February in a leap year, without a month-length table.
            DateTime beginningOfMonth = new DateTime(today.Year, month, 1);

            beginningOfMonth = beginningOfMonth.AddMonths(1);
            beginningOfMonth = beginningOfMonth.AddDays(-1);
            int numDaysInMonth = beginningOfMonth.Day;

            beginningOfMonth = new DateTime(today.Year, month, 1);
            // A month starting on Saturday moves to Sunday here and to Monday in the next check.
            // Both set monday, so no leading weekdays are counted.
            if (beginningOfMonth.DayOfWeek == DayOfWeek.Saturday) {
                beginningOfMonth = beginningOfMonth.AddDays(1);
                monday = true;
            }

            if (beginningOfMonth.DayOfWeek == DayOfWeek.Sunday) {
                beginningOfMonth = beginningOfMonth.AddDays(1);
                monday = true;
            }

            // Otherwise each step toward Saturday counts one weekday. A month starting Wednesday
            // counts Wednesday, Thursday and Friday as 3, and two more days reach Monday.
            if (!monday)
                do {
                    beginningOfMonth = beginningOfMonth.AddDays(1);
                    numberOfBusinessDaysUntilFirstMonday++;
                } while (beginningOfMonth.DayOfWeek != DayOfWeek.Saturday);

            if (!monday)
                beginningOfMonth = beginningOfMonth.AddDays(2);

            //
            // Find out how many mondays there are
            //
            do {
                // The first week always counts; further weeks count while seven more days fit
                // before month end. Example: a 30-day month starting Wednesday gives 3 leading
                // days, weeks from the 6th, 13th and 20th, and a tail of 4 from Monday the 27th to
                // Thursday the 30th, so 3 + 15 + 4 = 22.
                beginningOfMonth = beginningOfMonth.AddDays(7);
                numberOfWeeklyMondayIntervals++;
            } while (beginningOfMonth.Day + 7 <= numDaysInMonth);

            //
            // Compute last monday of the month
            //
            beginningOfMonth = new DateTime(today.Year, month, numDaysInMonth);

            // Counting back from the last day to the preceding Sunday counts the days from the
            // last Monday through month end. The cap of 5 drops a trailing Saturday and Sunday.
            do {
                beginningOfMonth = beginningOfMonth.AddDays(-1);
                numberOfWeekdaysAfterLastMonday++;
            } while (beginningOfMonth.DayOfWeek != DayOfWeek.Sunday);

            charges = numberOfBusinessDaysUntilFirstMonday + (numberOfWeeklyMondayIntervals*5) +
                      Math.Min(numberOfWeekdaysAfterLastMonday, 5);

            return charges;
        }
    }
}
