/*
 * Appends a default row to the event's grid, then records its index on the sending NewDebt and
 * checks it.
 */
using System;
using System.Windows.Forms;

namespace DebtManager
{
  public class DebtListNewRowActions
  {
    /// <summary>
    /// The sender must be a NewDebt; otherwise the casts after the add throw InvalidCastException.
    /// </summary>
    public void NewRow(Object sender, DebtListArgs e) {
      //check row in NewDebt list
      DataGridView dgv = e.DataGrid;
      DataGridViewRow r = new DataGridViewRow();
      r.CreateCells(dgv);
      r.Cells[0].Value = "Purchases";
      r.Cells[1].Value = "$0.00";
      r.Cells[2].Value = "0.00%";
      r.Cells[3].Value = null; r.Cells[3].ReadOnly = true;
      r.Cells[4].Value = null; r.Cells[4].ReadOnly = true;

      int newRow = dgv.Rows.Add(r);
      //note the new row
      ((NewDebt)sender).NewRowIndex = newRow;
      ((NewDebt)sender).CheckRow(newRow);
    }
  }
}
