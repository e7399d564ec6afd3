/*
 * Event data carrying a grid row index and the DataGridView it belongs to, both fixed at
 * construction and exposed read-only.
 */
using System;
using System.Windows.Forms;

namespace DebtManager
{
  public class DebtListArgs : EventArgs
  {
    private int _rowIndex;
    private DataGridView _dataGrid;
    public DebtListArgs(int rowIndex, DataGridView dataGrid) {
      _rowIndex = rowIndex;
      _dataGrid = dataGrid;
    }
    public int RowIndex { get { return _rowIndex; } }
    public DataGridView DataGrid { get { return _dataGrid; } }
  }
}
