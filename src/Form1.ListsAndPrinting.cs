/*
 * Handles deleting, editing and adding debts, income, expenses and assets from their grids,
 * keyboard shortcuts and buttons, along with tab switching, saving on close and printing the
 * summary report. Each Delete method removes the record's XML node from _base by its id attribute.
 * It then drops the matching grid row and the record's entries in the update and delete menus,
 * sets _updated and recomputes the summaries. Selection and click handlers enable each list's
 * update and remove buttons when a row is chosen. Printing builds a fresh PrintDocument and
 * configures it through SetupPrinting; PrintPage then draws one page per call, using the shared
 * _currentPage counter and _dgvPrinter's vertical position.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Drawing.Printing;
using Label = System.Windows.Forms.Label;
namespace DebtManager
{
	public partial class Form1:Form
	{
		/// <summary>
		/// Removes the debt whose id attribute equals uid. A credit card debt is refused with an
		/// error while any expense's ccName matches its payee. Otherwise the grid row and both menu
		/// entries are removed even when no XML node was found, and the summaries are recomputed.
		/// </summary>
		private void DeleteDebt(string uid)
		{
			XmlNode oNode = _base.Node("./finances/debts/debt[@id = '"+uid+"']");
			if(oNode!=null)
			{
				string payee = oNode.SelectSingleNode("payee").InnerText;
				string type = oNode.Attributes["type"].Value;
				// Only a type text exactly equal to "Credit card" triggers the usage check; every
				// other debt type is deleted without it.
				if(type.CompareTo("Credit card")==0)
				{
					// The payee is free text and may contain quotes, so it goes through
					// XPathLiteral rather than being wrapped in quotes directly.
					XmlNodeList expenses = _base.Nodes("./finances/expenses/expense[ccName = "+XPathLiteral(payee)+"]");
					if(expenses.Count>0)
					{
						string msg = "Unable to remove this credit card entry.  It is being used by the following expenses: \n\n";
						foreach(XmlNode val in expenses)
						{
							msg+=val.SelectSingleNode("./name").InnerText+"\n";
						}
						// Returning here leaves the XML, the grid, the menus and _updated
						// untouched.
						MessageBox.Show(msg,"Delete credit card error",MessageBoxButtons.OK,MessageBoxIcon.Error);
						return;

					}
				}
			}
			// Reached only when deletion is allowed; setting _updated makes SaveChanges ask
			// whether to save on close.
			_updated = true;
			if(oNode!=null)
				_base.Node("./finances/debts").RemoveChild(oNode);
			// Grid and menu cleanup is keyed by uid, so it runs even if the XML node was already
			// gone.
			DeleteItemFromGrid(ref debtList, uid);
			//remove the listitem on the top-level menu tree.
			if(updateDebtItemToolStripMenuItem.DropDownItems.ContainsKey(uid))
			{
				updateDebtItemToolStripMenuItem.DropDownItems.RemoveByKey(uid);
				// Once the last entry is removed, the parent menu item is disabled so it no longer
				// opens an empty submenu.
				if (updateDebtItemToolStripMenuItem.DropDownItems.Count==0)
					updateDebtItemToolStripMenuItem.Enabled = false;

			}
			if(deleteDebtItemToolStripMenuItem.DropDownItems.ContainsKey(uid))
			{
				deleteDebtItemToolStripMenuItem.DropDownItems.RemoveByKey(uid);
				if (deleteDebtItemToolStripMenuItem.DropDownItems.Count==0)
					deleteDebtItemToolStripMenuItem.Enabled = false;

			}

			ComputeSummaries();
		}

		/// <summary>
		/// Builds an XPath string literal for any text. Text without a single quote is wrapped in
		/// single quotes, and text without a double quote is wrapped in double quotes. Text with
		/// both kinds is split into a concat() call.
		/// </summary>
		private static string XPathLiteral(string value)
		{
			if(value.IndexOf('\'')<0)
				return "'"+value+"'";
			if(value.IndexOf('"')<0)
				return "\""+value+"\"";
			// Each single quote becomes its own double-quoted piece; for a'b"c the result is
			// concat('a',"'",'b"c').
			return "concat('"+value.Replace("'","',\"'\",'")+"')";
		}

		/// <summary>
		/// Delete and Return act only when no modifier key is held and a row is selected; the id is
		/// read from the first cell of the focused row.
		/// </summary>
		private void debtList_KeyDown(object sender, KeyEventArgs e)
		{
			if (!e.Alt && !e.Control && !e.Shift && e.KeyCode == Keys.Delete)
			{
				if(debtList.SelectedRows.Count>0)
				{
					string val = debtList.CurrentRow.Cells[0].Value.ToString();
					DeleteDebt(val);
				}
			}
			else if (!e.Alt && !e.Control && !e.Shift && e.KeyCode == Keys.Return)
			{
				if(debtList.SelectedRows.Count>0)
				{	  
					// After the edit, the selection is cleared and the buttons disabled so a
					// second Return does not reopen the same record.
					UpdateDebt(this, null);
					debtList.ClearSelection();
					updateDebtItem.Enabled = false;
					removeDebt.Enabled = false;
				}
			}
		}

		/// <summary>
		/// Insert is handled on key release rather than key press, unlike Delete and Return.
		/// </summary>
		private void debtList_KeyUp(object sender, KeyEventArgs e)
		{
			if (!e.Alt && !e.Control && !e.Shift && e.KeyCode == Keys.Insert)
			{
				AddDebt(this, null);
			}
		} 

		/// <summary>
		/// Works like DeleteDebt without any usage check. _updated is set before the lookup, so the
		/// document is marked changed even when no node matches.
		/// </summary>
		private void DeleteIncome(string uid)
		{
			_updated = true;
			XmlNode oNode = _base.Node("//income/income[@id = '"+uid+"']");
			if(oNode!=null)
				_base.Node("//income").RemoveChild(oNode);
			DeleteItemFromGrid(ref incomeList, uid);
			if(updateIncomeToolStripMenuItem.DropDownItems.ContainsKey(uid))
			{
				updateIncomeToolStripMenuItem.DropDownItems.RemoveByKey(uid);
				if (updateIncomeToolStripMenuItem.DropDownItems.Count==0)
					updateIncomeToolStripMenuItem.Enabled = false;

			}
			if(deleteIncomeToolStripMenuItem.DropDownItems.ContainsKey(uid))
			{
				deleteIncomeToolStripMenuItem.DropDownItems.RemoveByKey(uid);
				if (deleteIncomeToolStripMenuItem.DropDownItems.Count==0)
					deleteIncomeToolStripMenuItem.Enabled = false;

			}
			ComputeSummaries();
		}

		private void incomeList_KeyDown(object sender, KeyEventArgs e)
		{
			if (!e.Alt && !e.Control && !e.Shift && e.KeyCode == Keys.Delete)
			{
				if(incomeList.SelectedRows.Count>0)
				{
					string val = incomeList.CurrentRow.Cells[0].Value.ToString();
					DeleteIncome(val);
				}
			}
			else if (!e.Alt && !e.Control && !e.Shift && e.KeyCode == Keys.Return)
			{
				if(incomeList.SelectedRows.Count>0)
				{
					UpdateIncome(this, null);
					incomeList.ClearSelection();
					updateIncomeItem.Enabled = false;
					removeIncome.Enabled = false;
				}
			}
		}

		private void incomeList_KeyUp(object sender, KeyEventArgs e)
		{
			if (!e.Alt && !e.Control && !e.Shift && e.KeyCode == Keys.Insert)
			{
				AddIncome(this, null);
			}
		} 

		/// <summary>
		/// Same sequence as DeleteIncome, applied to expense nodes, the expense grid and the
		/// expense menus.
		/// </summary>
		private void DeleteExpense(string uid)
		{
			_updated = true;
			XmlNode oNode = _base.Node("//expenses/expense[@id = '"+uid+"']");
			if(oNode!=null)
				_base.Node("//expenses").RemoveChild(oNode);
			DeleteItemFromGrid(ref expenseList, uid);
			if(updateExpenseToolStripMenuItem.DropDownItems.ContainsKey(uid))
			{
				updateExpenseToolStripMenuItem.DropDownItems.RemoveByKey(uid);
				if (updateExpenseToolStripMenuItem.DropDownItems.Count==0)
					updateExpenseToolStripMenuItem.Enabled = false;

			}
			if(deleteExpenseToolStripMenuItem.DropDownItems.ContainsKey(uid))
			{
				deleteExpenseToolStripMenuItem.DropDownItems.RemoveByKey(uid);
				if (deleteExpenseToolStripMenuItem.DropDownItems.Count==0)
					deleteExpenseToolStripMenuItem.Enabled = false;

			}
			ComputeSummaries();
		}

		private void expenseList_KeyDown(object sender, KeyEventArgs e)
		{
			if (!e.Alt && !e.Control && !e.Shift && e.KeyCode == Keys.Delete)
			{
				if(expenseList.SelectedRows.Count>0)
				{
					string val = expenseList.CurrentRow.Cells[0].Value.ToString();
					DeleteExpense(val);
				}
			}
			else if (!e.Alt && !e.Control && !e.Shift && e.KeyCode == Keys.Return)
			{
				if(expenseList.SelectedRows.Count>0)
				{
					UpdateExpense(this, null);
					expenseList.ClearSelection();
					updateExpenseItem.Enabled = false;
					removeExpense.Enabled = false;
				}
			}
		}

		private void expenseList_KeyUp(object sender, KeyEventArgs e)
		{
			if (!e.Alt && !e.Control && !e.Shift && e.KeyCode == Keys.Insert)
			{
				AddExpenses(this, null);
			}
		}

		/// <summary>
		/// Removes the first row whose first cell's text equals key; if no row matches, the grid is
		/// left unchanged.
		/// </summary>
		private void DeleteItemFromGrid(ref DataGridView grid, string key)
		{
			foreach(DataGridViewRow r in grid.Rows)
			{
				if(r.Cells[0].Value.ToString()==key)
				{
					grid.Rows.Remove(r);
					// Stopping right after Remove avoids continuing to enumerate a row collection
					// that has just been modified.
					break;
				}
			}
		}

		/// <summary>
		/// Same sequence as DeleteIncome, applied to asset nodes under reserves, the asset grid and
		/// the asset menus.
		/// </summary>
		private void DeleteAsset(string uid)
		{
			_updated = true;
			XmlNode oNode = _base.Node("//reserves/asset[@id = '"+uid+"']");
			if(oNode!=null)
				_base.Node("//reserves").RemoveChild(oNode);
			DeleteItemFromGrid(ref assetList, uid);
			if(updateAssetToolStripMenuItem.DropDownItems.ContainsKey(uid))
			{
				updateAssetToolStripMenuItem.DropDownItems.RemoveByKey(uid);
				if (updateAssetToolStripMenuItem.DropDownItems.Count==0)
					updateAssetToolStripMenuItem.Enabled = false;

			}
			if(deleteAssetToolStripMenuItem.DropDownItems.ContainsKey(uid))
			{
				deleteAssetToolStripMenuItem.DropDownItems.RemoveByKey(uid);
				if (deleteAssetToolStripMenuItem.DropDownItems.Count==0)
					deleteAssetToolStripMenuItem.Enabled = false;

			}
			ComputeSummaries();
		}

		private void assetList_KeyDown(object sender, KeyEventArgs e)
		{
			if (!e.Alt && !e.Control && !e.Shift && e.KeyCode == Keys.Delete)
			{
				if(assetList.SelectedRows.Count>0)
				{
					string val = assetList.CurrentRow.Cells[0].Value.ToString();
					DeleteAsset(val);
				}
			}
			else if (!e.Alt && !e.Control && !e.Shift && e.KeyCode == Keys.Return)
			{
				if(assetList.SelectedRows.Count>0)
				{	  
					UpdateAsset(this, null);
					assetList.ClearSelection();
					updateAssetItem.Enabled = false;
					removeAsset.Enabled = false;
				}
			}
		}

		private void assetList_KeyUp(object sender, KeyEventArgs e)
		{
			if (!e.Alt && !e.Control && !e.Shift && e.KeyCode == Keys.Insert)
			{
				AddAssets(this, null);
			}
		}

		/// <summary>
		/// Recomputes the summaries for the new slider position, then copies the value to the
		/// analysis tab's control so both show the same level.
		/// </summary>
		private void comfortLevel_Scroll(object sender, EventArgs e)
		{
			ComputeSummaries();
			analysisComfortLevel.Value = comfortLevel.Value;
		}

		/// <summary>
		/// Gathers every expense, the expenses flagged creditCard='True', all income, and the debts
		/// and reserves nodes. It then redraws the analysis charts for today's date. The sender and
		/// event arguments are not used, which is why tabs_Selecting can pass nulls.
		/// </summary>
		private void analysisComfortLevel_ValueChanged(object sender, EventArgs e)
		{
			DateTime date = DateTime.Today;
			XmlNodeList expenses = _base.Nodes("//expenses/expense");
			XmlNodeList credit = _base.Nodes("//expenses/expense[@creditCard = 'True']");
			XmlNodeList income = _base.Nodes("//income/income");
			XmlNode debts = _base.Node("./finances/debts");
			XmlNode assets = _base.Node("//reserves");
			RenderAnalysisCharts(debts, assets, income, expenses, credit, date);
		}

		/// <summary>
		/// Runs before a tab is shown. It points the help keyword at that tab's page and refreshes
		/// the charts for the analysis and ratio tabs, so they reflect edits made since they were
		/// last viewed.
		/// </summary>
		private void tabs_Selecting(object sender, TabControlCancelEventArgs e)
		{
			switch(e.TabPage.Name)
			{
				case "analysisTab":
					helpProvider1.SetHelpKeyword(tabs,"analysis.htm");
					analysisComfortLevel_ValueChanged(null,null);
					break;
				case "ratioTab":
					helpProvider1.SetHelpKeyword(tabs,"ratio.htm");
					XmlNodeList expenses = _base.Nodes("//expenses/expense");
					XmlNodeList debts = _base.Nodes("./finances/debts/debt");
					XmlNodeList income = _base.Nodes("//income/income");
					float monthly = 0;
					// The monthly variable receives a value from TotalMonthlyIncome through ref
					// but is not used afterwards in this method.
					float payments = CurrentMinPayments(debts);
					float monthlyExpenses = TotalMonthlyExpenses(expenses,DateTime.Today,"");
					float monthlyIncome = TotalMonthlyIncome(income,DateTime.Today, ref monthly);
					float currentRatio = 0, expenseRatio = 0;
					// With no income, both ratios stay 0 and no division by zero occurs. For
					// example, payments of 500 and income of 2000 give a current ratio of 0.25.
					if(monthlyIncome > 0)
					{
						currentRatio = payments/monthlyIncome;
						expenseRatio = monthlyExpenses/monthlyIncome;
					}
					RenderRatioCharts(expenses,debts,DateTime.Today,expenseRatio,currentRatio);
					break;
				case "debtTab":
					helpProvider1.SetHelpKeyword(tabs,"details.htm");
					break;
				case "summaryTab":
					helpProvider1.SetHelpKeyword(tabs,"summary.htm");
					break;
			}
		}


		/// <summary>
		/// All four menu items open the same tab, which holds the lists.
		/// </summary>
		private void assetsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			tabs.SelectTab("debtTab");
		}

		private void debtsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			tabs.SelectTab("debtTab");
		}

		private void expensesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			tabs.SelectTab("debtTab");
		}

		private void incomeToolStripMenuItem_Click(object sender, EventArgs e)
		{
			tabs.SelectTab("debtTab");
		}

		/// <summary>
		/// Never sets e.Cancel, so the form closes whatever the user answers.
		/// </summary>
		private void Form1_FormClosing(object sender, FormClosingEventArgs e)
		{
			SaveChanges(sender,e);
		}
		/// <summary>
		/// Asks to save only when _updated is set. Answering Yes with a known file name saves to
		/// it; with no file name it goes to SaveFinancesAs, but only if _base.CanLoad() is true.
		/// The settings are saved on every call.
		/// </summary>
		private void SaveChanges(object sender, EventArgs e)
		{
			if(_updated)
			{

				DialogResult response=MessageBox.Show(this,"Changes have been made to the project.  Do you want to save them?","Confirmation",MessageBoxButtons.YesNo,MessageBoxIcon.Warning);
				if(_fileName.Length>0 && response == DialogResult.Yes)
				{
					_base.AssignLoad(_fileName);
					SaveFinances(sender, e);
				}
				else if(_fileName.Length==0 && response == DialogResult.Yes && _base.CanLoad())
				{
					_base.AssignLoad(_fileName);
					SaveFinancesAs(sender, e);
				}
			}
			// Runs whether or not changes were saved, or any prompt was shown at all.
			_settings.Save();
		}

		private void newDebt_Click(object sender, EventArgs e)
		{
			AddDebt(sender, e);
		}

		/// <summary>
		/// Same effect as pressing Delete in the grid.
		/// </summary>
		private void removeDebt_Click(object sender, EventArgs e)
		{
			if(debtList.SelectedRows.Count>0)
			{
				string val = debtList.CurrentRow.Cells[0].Value.ToString();
				DeleteDebt(val);
			}
		}

		/// <summary>
		/// Same effect as pressing Return in the grid.
		/// </summary>
		private void updateDebtItem_Click(object sender, EventArgs e)
		{
			if(debtList.SelectedRows.Count>0)
			{	  
				UpdateDebt(this, null);
				debtList.ClearSelection();
				updateDebtItem.Enabled = false;
				removeDebt.Enabled = false;
			}
		}

		private void newExpense_Click(object sender, EventArgs e)
		{
			AddExpenses(sender, e);
		}

		private void removeExpense_Click(object sender, EventArgs e)
		{
			if(expenseList.SelectedRows.Count>0)
			{
				string val = expenseList.CurrentRow.Cells[0].Value.ToString();
				DeleteExpense(val);
			}
		}

		private void updateExpenseItem_Click(object sender, EventArgs e)
		{
			if(expenseList.SelectedRows.Count>0)
			{
				UpdateExpense(this, null);
				expenseList.ClearSelection();
				updateExpenseItem.Enabled = false;
				removeExpense.Enabled = false;
			}
		}

		private void newIncome_Click(object sender, EventArgs e)
		{
			AddIncome(sender, e);
		}

		private void removeIncome_Click(object sender, EventArgs e)
		{
			if(incomeList.SelectedRows.Count>0)
			{
				string val = incomeList.CurrentRow.Cells[0].Value.ToString();
				DeleteIncome(val);
			}
		}

		private void updateIncomeItem_Click(object sender, EventArgs e)
		{
			if(incomeList.SelectedRows.Count>0)
			{
				UpdateIncome(this, null);
				incomeList.ClearSelection();
				updateIncomeItem.Enabled = false;
				removeIncome.Enabled = false;
			}
		}

		private void newAsset_Click(object sender, EventArgs e)
		{
			AddAssets(sender, e);
		}

		private void removeAsset_Click(object sender, EventArgs e)
		{
			if(assetList.SelectedRows.Count>0)
			{
				string val = assetList.CurrentRow.Cells[0].Value.ToString();
				DeleteAsset(val);
			}
		}

		private void updateAssetItem_Click(object sender, EventArgs e)
		{
			if(assetList.SelectedRows.Count>0)
			{	  
				UpdateAsset(this,null);
				assetList.ClearSelection();
				updateAssetItem.Enabled = false;
				removeAsset.Enabled = false;
			}
		}

		/// <summary>
		/// The click handlers enable the buttons without checking the selection; only
		/// SelectionChanged can disable them again.
		/// </summary>
		private void debtList_RowHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			updateDebtItem.Enabled = true;
			removeDebt.Enabled = true;
		}
		private void debtList_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			updateDebtItem.Enabled = true;
			removeDebt.Enabled = true;
		}

		private void debtList_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			updateDebtItem.Enabled = true;
			removeDebt.Enabled = true;
		}

		/// <summary>
		/// Keeps the debt update and remove buttons in step with whether any row is selected.
		/// </summary>
		private void debtList_SelectionChanged(object sender, EventArgs e)
		{
			if(debtList.SelectedRows.Count>0)
			{
				updateDebtItem.Enabled = true;
				removeDebt.Enabled = true;
			}
			else
			{
				updateDebtItem.Enabled = false;
				removeDebt.Enabled = false;
			}
		}

		private void expenseList_SelectionChanged(object sender, EventArgs e)
		{
			if(expenseList.SelectedRows.Count>0)
			{
				updateExpenseItem.Enabled = true;
				removeExpense.Enabled = true;
			}
			else
			{
				updateExpenseItem.Enabled = false;
				removeExpense.Enabled = false;
			}
		}

		private void expenseList_RowHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			updateExpenseItem.Enabled = true;
			removeExpense.Enabled = true;
		}

		private void expenseList_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			updateExpenseItem.Enabled = true;
			removeExpense.Enabled = true;
		}
		private void expenseList_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			updateExpenseItem.Enabled = true;
			removeExpense.Enabled = true;
		}

		private void incomeList_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			updateIncomeItem.Enabled = true;
			removeIncome.Enabled = true;
		}
		private void incomeList_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			updateIncomeItem.Enabled = true;
			removeIncome.Enabled = true;
		}

		private void incomeList_RowHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			updateIncomeItem.Enabled = true;
			removeIncome.Enabled = true;
		}

		private void incomeList_SelectionChanged(object sender, EventArgs e)
		{
			if(incomeList.SelectedRows.Count>0)
			{
				updateIncomeItem.Enabled = true;
				removeIncome.Enabled = true;
			}
			else
			{
				updateIncomeItem.Enabled = false;
				removeIncome.Enabled = false;
			}
		}

		private void assetList_SelectionChanged(object sender, EventArgs e)
		{
			if(assetList.SelectedRows.Count>0)
			{
				updateAssetItem.Enabled = true;
				removeAsset.Enabled = true;
			}
			else
			{
				updateAssetItem.Enabled = false;
				removeAsset.Enabled = false;
			}
		}

		private void assetList_RowHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			updateAssetItem.Enabled = true;
			removeAsset.Enabled = true;
		}

		private void assetList_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			updateAssetItem.Enabled = true;
			removeAsset.Enabled = true;
		}

		private void assetList_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			updateAssetItem.Enabled = true;
			removeAsset.Enabled = true;
		}

		/// <summary>
		/// Entering any asset cell, including by keyboard, also enables the asset buttons.
		/// </summary>
		private void assetList_CellEnter(object sender, DataGridViewCellEventArgs e)
		{
			updateAssetItem.Enabled = true;
			removeAsset.Enabled = true;
		}

		/// <summary>
		/// Copies the analysis level back to the summary slider. It stores the level as the
		/// analysis attribute on the finances element, marks the document changed and switches to
		/// the summary tab.
		/// </summary>
		private void applyAnalysis_Click(object sender, EventArgs e)
		{
			comfortLevel.Value = analysisComfortLevel.Value;
			XmlElement finances = (XmlElement)_base.Node("./finances");
			// Saved as text in the XML, so the level is persisted with the file.
			finances.SetAttribute("analysis",analysisComfortLevel.Value.ToString());
			_updated = true;
			tabs.SelectTab("summaryTab");
		}

		/// <summary>
		/// Each preview builds a new PrintDocument with fresh handlers, so nothing from an earlier
		/// run stays attached.
		/// </summary>
		private void printPreviewToolStripMenuItem_Click(object sender, EventArgs e)
		{
			_printDocument = new PrintDocument();
			_printDocument.PrintPage += new PrintPageEventHandler(_printDocument_PrintPage);
			_printDocument.BeginPrint += new PrintEventHandler(_printDocument_BeginPrint);

			// SetupPrinting() displays the PrintDialog; the preview is shown
			// only if the user confirmed it.
			if (SetupPrinting())
			{
				PrintPreviewDialog preview = new PrintPreviewDialog();
				preview.WindowState = FormWindowState.Maximized;
				preview.Document = _printDocument;
				preview.ShowDialog();
				// The preview dialog is disposed right after it closes.
				preview.Dispose();
			}
		}

		/// <summary>
		/// The user confirms the print dialog shown by SetupPrinting and then a second PrintDialog
		/// bound to the document; printing starts only if both return OK.
		/// </summary>
		private void printToolStripMenuItem_Click(object sender, EventArgs e)
		{
			_printDocument = new PrintDocument();
			_printDocument.PrintPage += new PrintPageEventHandler(_printDocument_PrintPage);
			_printDocument.BeginPrint += new PrintEventHandler(_printDocument_BeginPrint);

			// we call SetupPrinting() to display the PrintDialog.
			if (SetupPrinting())
			{
				PrintDialog dlgPrint = new PrintDialog();
				dlgPrint.Document = _printDocument;
				if (dlgPrint.ShowDialog() == DialogResult.OK)
					_printDocument.Print();
			}
		}

		// Reset the page counters when printing begins
		private void _printDocument_BeginPrint(object sender, PrintEventArgs e)
		{
			// Without this reset, a second run would start with _currentPage at 3. No branch in
			// PrintPage would match, so it would draw nothing and end the job.
			_currentPage = 0;
			_currentError = 0;
			_currentWarning = 0;
			_extraPages = 0;
		}

		/// <summary>
		/// Draws one page per call. The first call prints page 1, and later pages are chosen by
		/// _currentPage minus _extraPages. This file only resets _extraPages to 0 and never raises
		/// it.
		/// </summary>
		private void _printDocument_PrintPage(object sender, PrintPageEventArgs e)
		{
			// First reset the page position in the DataGridView Printer
			_dgvPrinter.ResetPagePosition();
			
			// next, render page 0,1,2
			if(_currentPage == 0)
			{
				_currentPage++;
				PrintPage1(e.Graphics);
				// HasMorePages true makes the print system call this handler again for the next
				// page.
				e.HasMorePages = true;
			}
			else if(_currentPage-_extraPages == 1)
			{
				_currentPage++;
				PrintPage2(e.Graphics);
				e.HasMorePages = true;
			}
			else if(_currentPage-_extraPages == 2)
			{
				_currentPage++;
				// HasMorePages is left at its default false here, so page 3 ends the job.
				PrintPage3(e.Graphics);	
			}
		}

		/// <summary>
		/// Shows a print dialog and, on OK, copies its printer and page settings into
		/// _printDocument. It then replaces _dgvPrinter, which the page routines use for vertical
		/// position. Returns false and changes nothing if the user cancels.
		/// </summary>
		bool SetupPrinting()
		{
			PrintDialog dialog = new PrintDialog();

			if (dialog.ShowDialog() != DialogResult.OK)
				return false;
		  
			_printDocument.DocumentName = "Debt analysis";

			_printDocument.PrinterSettings = dialog.PrinterSettings;
			_printDocument.DefaultPageSettings = dialog.PrinterSettings.DefaultPageSettings;
			// PrintDocument margins are in hundredths of an inch, so each margin is 0.4 inch.
			_printDocument.DefaultPageSettings.Margins = new Margins(40, 40, 40, 40);
		 
			// Prepare the DataGridViewPrinter instance that handles the DataGrids printing. 
			_dgvPrinter = new DataGridViewPrinter(_printDocument, false, false);

			// if the code gets to here, you return true.
			return true;

		}

		/// <summary>
		/// Sets a shared label-column width from the widest of five label texts in lblDebts' font,
		/// plus 20 units of padding. It then prints two two-column lines and one single-column
		/// line.
		/// </summary>
		void PrintSummary(Graphics g)
		{
			Font txtFont = lblDebts.Font;
			float maxLblWidth = float.MinValue;
			maxLblWidth = Math.Max(g.MeasureString(lblDebts.Text,txtFont).Width,maxLblWidth);
			maxLblWidth = Math.Max(g.MeasureString(lblAssets.Text,txtFont).Width,maxLblWidth);
			maxLblWidth = Math.Max(g.MeasureString(lblCurrentExpenses.Text,txtFont).Width,maxLblWidth);
			maxLblWidth = Math.Max(g.MeasureString(lblCurrentIncome.Text,txtFont).Width,maxLblWidth);
			maxLblWidth = Math.Max(g.MeasureString(lblCurrentPayments.Text,txtFont).Width,maxLblWidth);
			maxLblWidth+=20;
			PrintSummaryLine(g,lblTotalDebt,lblTotalAssets,totalDebt,assetTotal,maxLblWidth);
			PrintSummaryLine(g,lblCurrentPayments,lblCurrentIncome,monthlyPayments,monthlyIncome,maxLblWidth);
			PrintSummaryLine(g,lblCurrentExpenses,monthlyExpenses,maxLblWidth);

		}

		/// <summary>
		/// Draws two label/value pairs on one row at the printer's current Y, then advances Y by
		/// the first label's font height. Values are right-aligned to labelWidth+12 past their
		/// label. For example, with labelWidth 120, the first value ends at 212 and the second
		/// column starts at 300.
		/// </summary>
		void PrintSummaryLine(Graphics g, Label lblCol1, Label lblCol2, TextBox valCol1, TextBox valCol2, float labelWidth)
		{
			float x = 80;
			g.DrawString(lblCol1.Text,lblCol1.Font,new SolidBrush(lblCol1.ForeColor),new PointF(x,_dgvPrinter.CurrentYPos));
			float valueWidth = g.MeasureString(valCol1.Text,valCol1.Font).Width; // account for the text.
			// Subtracting the measured width right-aligns the value, so values of different
			// lengths share one right edge.
			g.DrawString(valCol1.Text,valCol1.Font,new SolidBrush(valCol1.ForeColor),new PointF(x+labelWidth+12-valueWidth,_dgvPrinter.CurrentYPos));
			x+=labelWidth+100;
			g.DrawString(lblCol2.Text,lblCol2.Font,new SolidBrush(lblCol2.ForeColor),new PointF(x,_dgvPrinter.CurrentYPos));
			valueWidth = g.MeasureString(valCol2.Text,valCol1.Font).Width;
			g.DrawString(valCol2.Text,valCol2.Font,new SolidBrush(valCol2.ForeColor),new PointF(x+labelWidth+12-valueWidth,_dgvPrinter.CurrentYPos));
			_dgvPrinter.IncrCurrentY(lblCol1.Font.Height);

		}
		/// <summary>
		/// Single-column form of the line above, with the same right alignment and Y advance.
		/// </summary>
		void PrintSummaryLine(Graphics g, Label lblCol1, TextBox valCol1 , float labelWidth)
		{
			float x = 80;
			float valueWidth = g.MeasureString(valCol1.Text,valCol1.Font).Width;
			g.DrawString(lblCol1.Text,lblCol1.Font,new SolidBrush(lblCol1.ForeColor),new PointF(x,_dgvPrinter.CurrentYPos));
			g.DrawString(valCol1.Text,valCol1.Font,new SolidBrush(valCol1.ForeColor),new PointF(x+labelWidth+12-valueWidth,_dgvPrinter.CurrentYPos));
			_dgvPrinter.IncrCurrentY(lblCol1.Font.Height);

		}

		/// <summary>
		/// Draws one line of text at x 80 and advances Y by the font height. Returns true when
		/// IncrCurrentY reports false.
		/// </summary>
		bool PrintLine(Graphics g, string val, Color textColor, Font textFont)
		{
			float x = 80;
			g.DrawString(val,textFont,new SolidBrush(textColor),new PointF(x,_dgvPrinter.CurrentYPos));
			return !(_dgvPrinter.IncrCurrentY(textFont.Height));
		}

		/// <summary>
		/// Lays out the first page from top to bottom, with each block advancing _dgvPrinter's Y: a
		/// Summary heading and rule, the summary figures, the allocation tables, and then the
		/// expense and debt ratio charts.
		/// </summary>
		void PrintPage1(Graphics g)
		{
			//draw "Summary" header
			g.DrawString("Summary",lblAllocation.Font,new SolidBrush(lblAllocation.ForeColor),new PointF(40,_dgvPrinter.CurrentYPos));
			_dgvPrinter.IncrCurrentY(lblAllocation.Font.Height);
			// The rule spans from x 40 to the printer's right margin and takes its colour from the
			// blueLine control.
			g.DrawLine(new Pen(new SolidBrush(blueLine.BackColor)),new Point(40,(int)_dgvPrinter.CurrentYPos),new Point(_dgvPrinter.RightMarginLocation,(int)_dgvPrinter.CurrentYPos));
			_dgvPrinter.IncrCurrentY(blueLine.Height);
			PrintSummary(g);
			_dgvPrinter.IncrCurrentY(12);

			PrintSectionHeader(g,lblAllocation);
			PrintDGVNoUnderline(g,lblPayments,debtPayment,40);
			PrintDGVNoUnderline(g,lblContributions,results,40);
			PrintDGV(g,lblCurrentScore, currentScoreCard);
			
			PrintSectionHeader(g,lblRatios);
			_dgvPrinter.IncrCurrentY(6);
			
			//expenses
			using(Image image = expenseRatio.GraphPane.GetImage())
				g.DrawImageUnscaled(image,new Point(80,(int)_dgvPrinter.CurrentYPos));
			// The chart image is drawn at its native size, and Y advances by the chart control's
			// on-screen height, so later content starts below it.
			_dgvPrinter.IncrCurrentY(expenseRatio.Height);
			_dgvPrinter.IncrCurrentY(6);
			
			//debt payments
			_dgvPrinter.IncrCurrentY(6);
			using(Image image = debtRatio.GraphPane.GetImage())
				g.DrawImageUnscaled(image,new Point(80,(int)_dgvPrinter.CurrentYPos));
			// Two 6-unit steps separate the charts, a 12-unit gap in all.
			_dgvPrinter.IncrCurrentY(debtRatio.Height);
			_dgvPrinter.IncrCurrentY(6);
		}
	}
}
