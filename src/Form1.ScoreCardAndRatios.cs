/*
 * Grades a household's finances and draws pie charts that break down its expense and debt ratios.
 * RenderCurrentScoreCard turns a savings cushion in months, plus debt and expense ratios, into
 * four graded rows. It sums a penalty score across those rows and shows the average as an overall
 * letter. CurrentMonthRatioExpense scales one expense node's amount to its share of the current
 * month according to its interval. RenderRatioCharts clears both charts, sorts the inputs and adds
 * one slice per sorted item, coloring each slice through IndexColor's fixed palette.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using ZedGraph;

#endregion

namespace DebtManager
{
	#region Form1 class

	public partial class Form1 : System.Windows.Forms.Form
	{
		/// <summary>
		/// Each row adds a penalty to gs, where 0 is best and 10 worst. A ratio equal to
		/// float.MaxValue marks that no income exists.
		/// </summary>
		private void RenderCurrentScoreCard(float cushion, float debtRatio, float expenseRatio)
		{
			currentScoreCard.Rows.Clear();
			DataGridViewCellStyle style = new DataGridViewCellStyle();
			style.Font = new Font(currentScoreCard.Font, FontStyle.Bold);
			style.Alignment = DataGridViewContentAlignment.MiddleCenter;
			// Only the grade column gets the bold, centered style; each grade cell later gets its
			// own fore color.
			currentScoreCard.Columns[2].DefaultCellStyle = style;

			// Grades run from best to worst, so a larger index means a worse grade. The final
			// average penalty indexes into this array, with 0 giving A+ and 10 giving F.
			string[] grades = new string[11]{"A+", "A ", "A-", "B+", "B ", "B-", "C+", "C ", "C-", "D ", "F " };
			string grade = "N/A";
			string influence = "";
			string name = "";
			// Running penalty total across all rows; each row adds between 0 and 10.
			float gs = 0;
			Color c = Color.Black;

			name = "Savings cushion";
			if (cushion == 0) 
			{
				grade = "F ";
				c = Color.DarkRed;
				influence = string.Format("No savings cushion exists");
				gs += 10;
			}
			else
			{
				// The cast truncates toward zero, so 2.9 months counts as 2.
				int i = (int)cushion;
				if (i < grades.Length)
				{
					// Maps months to a grade counted from the end of the array. Every switch case
					// except 0 then overrides it, so case 0 keeps grades[10], which is F.
					grade = grades[grades.Length-i-1];
				}
 				switch (i) 
				{
					case 0: c = Color.DarkRed; influence = "Less than one month of cushion exists."; gs += 10; break;
					case 1: grade = "D "; gs += 8; c = Color.DarkRed; influence = "One month of cushion exists."; break;
					case 2: gs += 6; grade = "C "; c = Color.DarkGoldenrod; influence = string.Format("Currently have {0} months of cushion.", i); break;
					case 3: gs += 5; grade = "C+"; c = Color.DarkGoldenrod; influence = string.Format("Currently have {0} months of cushion.", i); break;
					case 4: gs += 4; grade = "B "; c = Color.DarkGoldenrod; influence = string.Format("Currently have {0} months of cushion.", i); break;
					case 5: gs += 3; grade = "B+"; c = Color.DarkGoldenrod; influence = string.Format("Currently have {0} months of cushion.", i); break;
					case 6: gs += 1; grade = "A "; c = Color.DarkGreen; influence = string.Format("Currently have {0} months of cushion.", i); break;
					case 7: gs += 1; grade = "A "; c = Color.DarkGreen; influence = string.Format("Currently have {0} months of cushion.", i); break;
					case 8: gs += 1; grade = "A "; c = Color.DarkGreen; influence = string.Format("Currently have {0} months of cushion.", i); break;
					// Nine or more months gives A+ with no penalty.
					default: gs += 0; grade = "A+"; c = Color.DarkGreen; influence = string.Format("Currently have {0} months of cushion.", i); break;
				}
			}
			int idx = currentScoreCard.Rows.Add();
			DataGridViewRow r = currentScoreCard.Rows[idx];
			r.Cells[0].Value = name;
			r.Cells[1].Value = influence;
			r.Cells[2].Value = grade;
			r.Cells[2].Style.ForeColor = c;


			c = Color.Black;
			name = "Debt ratio";
			// float.MaxValue is the no-income marker for this ratio and scores the maximum
			// penalty.
			if (debtRatio == float.MaxValue)
			{
				grade = "F ";
				c = Color.DarkRed;
				influence = string.Format("No income exists");
				gs += 10;
			}
			else
			{
				// Buckets the ratio by tenths. For example, 0.36 gives bucket 3, so the grade is
				// C+ (grades[6]), the text reads 36% and the penalty is 6. In the 10%–29% buckets
				// the penalty is the ratio itself, which is under 0.3, so it barely moves the
				// total.
				switch ((int)(debtRatio * 10))
				{
					case 0: 
						grade = grades[0];
						c = Color.DarkGreen;
						influence = string.Format("Current debt ratio is {0}%", (int)(debtRatio * 100));
						break;
					case 1: 
						grade = grades[1];
						c = Color.DarkGreen;
						influence = string.Format("Current debt ratio is {0}%", (int)(debtRatio * 100));
						gs += debtRatio;
						break;
					case 2: 
						grade = grades[2]; 
						c = Color.DarkGoldenrod;
						influence = string.Format("Current debt ratio is {0}%", (int)(debtRatio * 100));
						gs += debtRatio;
						break;
					case 3:
					case 4:
					case 5:
						grade = grades[6]; 
						c = Color.DarkRed;
						influence = string.Format("Current debt ratio is {0}%", (int)(debtRatio * 100));
						gs += 6;
						break;
					case 6:
					case 7:
					case 8:
						grade = grades[9]; 
						c = Color.DarkRed;
						influence = string.Format("Current debt ratio is {0}%", (int)(debtRatio * 100));
						gs += 9;
						break;
					// A ratio of 0.9 or more falls here.
					default: 
						grade = "F "; 
						c = Color.DarkRed;
						influence = string.Format("Current debt ratio is {0}%", (int)(debtRatio * 100));
						gs += 10;
						break;
				}
			}

			idx = currentScoreCard.Rows.Add();
			r = currentScoreCard.Rows[idx];
			r.Cells[0].Value = name;
			r.Cells[1].Value = influence;
			r.Cells[2].Value = grade;
			r.Cells[2].Style.ForeColor = c;


			c = Color.Black;
			name = "Expense ratio";
			if (expenseRatio == float.MaxValue)
			{
				grade = "F ";
				c = Color.DarkRed;
				influence = string.Format("No income exists");
				gs += 10;
			}
			else
			{
				// Uses the same tenths buckets, grades and penalties as the debt ratio.
				switch ((int)(expenseRatio * 10))
				{
					case 0: 
						grade = grades[0];
						c = Color.DarkGreen;
						influence = string.Format("Current expense ratio is {0}%", (int)(expenseRatio * 100));
						break;
					case 1: 
						grade = grades[1];
						c = Color.DarkGreen;
						influence = string.Format("Current expense ratio is {0}%", (int)(expenseRatio * 100));
						gs += expenseRatio;
						break;
					case 2: 
						grade = grades[2]; 
						c = Color.DarkGoldenrod;
						influence = string.Format("Current expense ratio is {0}%", (int)(expenseRatio * 100));
						gs += expenseRatio;
						break;
					case 3:
					case 4:
					case 5:
						grade = grades[6]; 
						c = Color.DarkRed;
						influence = string.Format("Current expense ratio is {0}%", (int)(expenseRatio * 100));
						gs += 6;
						break;
					case 6:
					case 7:
					case 8:
						grade = grades[9]; 
						c = Color.DarkRed;
						influence = string.Format("Current expense ratio is {0}%", (int)(expenseRatio * 100));
						gs += 9;
						break;
					default: 
						grade = "F "; 
						c = Color.DarkRed;
						influence = string.Format("Current expense ratio is {0}%", (int)(expenseRatio * 100));
						gs += 10;
						break;
				}
			}
			idx = currentScoreCard.Rows.Add();
			r = currentScoreCard.Rows[idx];
			r.Cells[0].Value = name;
			r.Cells[1].Value = influence;
			r.Cells[2].Value = grade;
			r.Cells[2].Style.ForeColor = c;

			c = Color.Black;
			name = "Total ratio";
			// Sums both ratios and grades the result with the same buckets. The no-income branch
			// is taken only when both ratios are float.MaxValue.
			float combo = expenseRatio + debtRatio;
			if (expenseRatio == float.MaxValue && debtRatio == float.MaxValue)
			{
				grade = "F ";
				c = Color.DarkRed;
				influence = string.Format("No income exists");
				gs += 10;
			}
			else
			{
				switch ((int)(combo * 10))
				{
					case 0: 
						grade = grades[0];
						c = Color.DarkGreen;
						influence = string.Format("Current total ratio is {0}%", (int)(combo * 100));
						break;
					case 1: 
						grade = grades[1];
						c = Color.DarkGreen;
						influence = string.Format("Current total ratio is {0}%", (int)(combo * 100));
						gs += combo;
						break;
					case 2: 
						grade = grades[2]; 
						c = Color.DarkGoldenrod;
						influence = string.Format("Current total ratio is {0}%", (int)(combo * 100));
						gs += combo;
						break;
					case 3:
					case 4:
					case 5:
						grade = grades[6]; 
						c = Color.DarkRed;
						influence = string.Format("Current total ratio is {0}%", (int)(combo * 100));
						gs += 6;
						break;
					case 6:
					case 7:
					case 8:
						grade = grades[9]; 
						c = Color.DarkRed;
						influence = string.Format("Current total ratio is {0}%", (int)(combo * 100));
						gs += 9;
						break;
					default: 
						grade = "F "; 
						c = Color.DarkRed;
						influence = string.Format("Current total ratio is {0}%", (int)(combo * 100));
						gs += 10;
						break;
				}
			}
			idx = currentScoreCard.Rows.Add();
			r = currentScoreCard.Rows[idx];
			r.Cells[0].Value = name;
			r.Cells[1].Value = influence;
			r.Cells[2].Value = grade;
			r.Cells[2].Style.ForeColor = c;

			// Averages the penalty over the grid's rows and rounds up. With only these four rows,
			// penalties 5, 6, 0.15 and 6 sum to 17.15; 17.15 / 4 = 4.29, which rounds up to 5 and
			// shows B-. The maximum total of 40 gives 10, the last index.
			int gradeSummary = (int)Math.Ceiling(gs / currentScoreCard.Rows.Count);
			lblCurrentGrade.Text = grades[gradeSummary];
		}
		/// <summary>
		/// Returns the expense amount times how often it falls due in the current month, based on
		/// its interval attribute. An interval not listed here leaves the multiplier at 0, so the
		/// result is 0.
		/// </summary>
		private float CurrentMonthRatioExpense(XmlNode expense, DateTime today)
		{
			float calc = 0;
			float amt = float.Parse(expense.Attributes["amount"].Value);
			string interval = expense.Attributes["interval"].Value;
			string dueMonth = expense.Attributes["dueMonth"].Value;
			switch (interval)
			{
				case "Daily":calc = this.DailyIntervalsPerMonth(dueMonth, today);break;
				case "Weekly":calc = this.WeeklyIntervalsPerMonth(dueMonth, today);break;
				case "Bi-Weekly":calc = this.BiWeeklyIntervalsPerMonth(dueMonth, today);break;
				case "Half monthly":calc = 2;break;
				case "Monthly":calc = 1;break;
				// These floors make periodic bills count in every month: a quarterly bill counts
				// at least a quarter and a yearly one at least a twelfth. For example, a yearly
				// amount of 1200 with a helper result of 0 still yields 100.
				case "Quarterly":calc = Math.Max(QuarterlyIntervals(dueMonth, today), .25f);break;
				case "Yearly":calc = Math.Max(AnnualIntervals(dueMonth, today), 1 / 12F);break;
				case "One time": calc = OneTimeInterval(dueMonth, today);break;
			}
			return calc * amt;
		}
		/// <summary>
		/// Maps a slice index to an opaque color. Each branch places a one-, two- or three-channel
		/// intensity into byte positions by shifting, and the XOR with 0xff000000 sets the alpha
		/// byte. Indexes 0 to 5 use full intensity, 6 to 11 use 0x99 and 12 to 17 use 0x66; an
		/// index of 30 or more gives black.
		/// </summary>
		private Color IndexColor(int index)
		{
			Color c;
			if (index < 3)
			{
				uint color = 0xff;
				// A shift of 0, 8 or 16 bits selects blue, green or red respectively.
				color <<= (8 * index);
				color = color ^ 0xff000000;
				c = Color.FromArgb((int)color);
			}
			else if (index < 5)
			{
				uint color = 0xffff;
				color <<= (8 * (index - 3));
				color = color ^ 0xff000000;
				c = Color.FromArgb((int)color);
			}
			else if (index < 6)
			{
				uint color = 0xff00ff;
				color <<= (8 * (index - 5));
				color = color ^ 0xff000000;
				c = Color.FromArgb((int)color);
			}
			else if (index < 9)
			{
				uint color = 0x99;
				color <<= (8 * (index - 6));
				color = color ^ 0xff000000;
				c = Color.FromArgb((int)color);
			}
			else if (index < 11)
			{
				uint color = 0x9999;
				color <<= (8 * (index - 9));
				color = color ^ 0xff000000;
				c = Color.FromArgb((int)color);
			}
			else if (index < 12)
			{
				uint color = 0x990099;
				color <<= (8 * (index - 11));
				color = color ^ 0xff000000;
				c = Color.FromArgb((int)color);
			}
			else if (index < 15)
			{
				uint color = 0x66;
				color <<= (8 * (index - 12));
				color = color ^ 0xff000000;
				c = Color.FromArgb((int)color);
			}
			else if (index < 17)
			{
				uint color = 0x6666;
				color <<= (8 * (index - 15));
				color = color ^ 0xff000000;
				c = Color.FromArgb((int)color);
			}
			else if (index < 18)
			{
				uint color = 0x660066;
				color <<= (8 * (index - 17));
				color = color ^ 0xff000000;
				c = Color.FromArgb((int)color);
			}
			else if (index < 22)
			{
				// Indexes 18 to 21 step green from 0x66 to 0xff under full red. For example, index
				// 19 gives 0x33*3 = 0x99, which shifts to 0x9900 and becomes 0xffff9900 after the
				// XOR.
				uint color = (uint)(0x33 * (index - 18 + 2));
				color <<= (8);
				color = color ^ 0xffff0000;
				c = Color.FromArgb((int)color);
			}
			else if (index < 26)
			{
				// Uses the same green steps, with red at 0xcc.
				uint color = (uint)(0x33 * (index - 22 + 2));
				color <<= (8);
				color = color ^ 0xffcc0000;
				c = Color.FromArgb((int)color);
			}
			else if (index < 30)
			{
				// Uses the same green steps, with red at 0x66.
				uint color = (uint)(0x33 * (index - 26 + 2));
				color <<= (8);
				color = color ^ 0xff660000;
				c = Color.FromArgb((int)color);
			}
			else
			{
				c = Color.Black;
			}
			return c;
		}
		/// <summary>
		/// The expenseRatio and debtRatio parameters shadow the chart controls of the same name, so
		/// the chart code must reach the controls through this.
		/// </summary>
		private void RenderRatioCharts(XmlNodeList expenses, XmlNodeList debts, DateTime today, float expenseRatio, 
												float debtRatio)
		{
			ClearRatioCharts(expenseRatio, debtRatio);
			// The sort calls run before the loops below read _sortedExpenses and _sortedDebts.
			SortDebts(debts);
			SortExpenses(expenses);

			// ADD EXPENSES
			GraphPane pane = this.expenseRatio.GraphPane;
			int idx = 0;
			foreach (KeyValuePair<float,Expense> expense in _sortedExpenses)
			{
				float amt = expense.Value.payment;
				// Each slice is sized by the payment and labeled with the name node plus the
				// formatted amount. Its color comes from its position in sorted order.
				PieItem item = pane.AddPieSlice(amt, IndexColor(idx), 0, expense.Value.item.SelectSingleNode("./name").InnerText 
					+ ": " + CurrencyFormat(amt));
				item.LabelType = PieLabelType.Percent;
				item.LabelDetail.FontSpec.Size = 16;
				idx++;
				// Caps the chart at 14 slices, using indexes 0 to 13 of IndexColor's palette;
				// later items are not drawn.
				if (idx == 14) break;
			}
			// AxisChange recomputes the pane's scaling, and Invalidate repaints the control with
			// the new slices.
			this.expenseRatio.AxisChange();
			this.expenseRatio.Invalidate();

			// ADD DEBTS
			pane = this.debtRatio.GraphPane;
			idx = 0;
			foreach (KeyValuePair<float,Debt> debt in _sortedDebts)
			{
				// Debt slices use the minimum payment for their size and the payee node for their
				// label.
				float amt = debt.Value.minPayment;
				PieItem item = pane.AddPieSlice(amt, IndexColor(idx), 0, debt.Value.item.SelectSingleNode("./payee").InnerText 
					+ ": " + CurrencyFormat(amt));
				item.LabelType = PieLabelType.Percent;
				item.LabelDetail.FontSpec.Size = 16;
				idx++;
				if (idx == 14) break;
			}
			this.debtRatio.AxisChange();
			this.debtRatio.Invalidate();
		}
	}

	#endregion
}
