using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace DebtManager
{
    /// <summary>
    /// Keeps the y position on the printed page for the report's print handler, and draws a
    /// DataGridView's visible columns and rows at that position. The page size and margins are
    /// read from the document's DefaultPageSettings when the printer is made.
    /// </summary>
    public class DataGridViewPrinter
    {
        private bool _centerOnPage;
        private Margins _margins;
        private int _pageWidth;
        private int _pageHeight;
        private float _currentY;

        /// <summary>
        /// withTitle is accepted and not used: the grids have no title text to print.
        /// </summary>
        public DataGridViewPrinter(PrintDocument printDocument, bool centerOnPage, bool withTitle)
        {
            _centerOnPage = centerOnPage;
            PageSettings settings = printDocument.DefaultPageSettings;
            _margins = settings.Margins;
            // PaperSize rather than Bounds: Mono's Bounds already leaves the margins out.
            _pageWidth = settings.Landscape ? settings.PaperSize.Height : settings.PaperSize.Width;
            _pageHeight = settings.Landscape ? settings.PaperSize.Width : settings.PaperSize.Height;
            ResetPagePosition();
        }

        public DataGridView DGV { get; set; }

        public int Indentation { get; set; }

        public float CurrentYPos
        {
            get { return _currentY; }
        }

        public int RightMarginLocation
        {
            get { return _pageWidth - _margins.Right; }
        }

        public void ResetPagePosition()
        {
            _currentY = _margins.Top;
        }

        /// <summary>
        /// Moves the position down by h. Returns true once it has passed the bottom margin, that
        /// is, when the page is full.
        /// </summary>
        public bool IncrCurrentY(float h)
        {
            _currentY += h;
            return _currentY > _pageHeight - _margins.Bottom;
        }

        /// <summary>
        /// Draws the header cells and then each row of the grid from the current position,
        /// moving it down by the header's and each row's height. Hidden columns and the new-row
        /// placeholder are left out; a table wider than the space from Indentation to the right
        /// margin is narrowed to fit. Rows past the bottom margin are not moved to a new page.
        /// </summary>
        public void DrawDataGridView(Graphics g)
        {
            List<DataGridViewColumn> columns = new List<DataGridViewColumn>();
            float tableWidth = 0;
            foreach (DataGridViewColumn column in DGV.Columns)
            {
                if (column.Visible)
                {
                    columns.Add(column);
                    tableWidth += column.Width;
                }
            }
            columns.Sort((a, b) => a.DisplayIndex.CompareTo(b.DisplayIndex));

            float scale = 1;
            float room = RightMarginLocation - Indentation;
            if (tableWidth > room && room > 0)
            {
                scale = room / tableWidth;
            }
            float left = Indentation;
            if (_centerOnPage)
            {
                left = _margins.Left + (_pageWidth - _margins.Left - _margins.Right - tableWidth * scale) / 2;
            }

            using (Font headerFont = new Font(DGV.Font, FontStyle.Bold))
            {
                float x = left;
                foreach (DataGridViewColumn column in columns)
                {
                    RectangleF rect = new RectangleF(x, _currentY, column.Width * scale, DGV.ColumnHeadersHeight);
                    g.FillRectangle(Brushes.LightGray, rect);
                    DrawCell(g, rect, column.HeaderText, headerFont, Color.Black);
                    x += rect.Width;
                }
                IncrCurrentY(DGV.ColumnHeadersHeight);
            }

            foreach (DataGridViewRow row in DGV.Rows)
            {
                if (row.IsNewRow)
                {
                    continue;
                }
                float x = left;
                foreach (DataGridViewColumn column in columns)
                {
                    DataGridViewCell cell = row.Cells[column.Index];
                    RectangleF rect = new RectangleF(x, _currentY, column.Width * scale, row.Height);
                    string text = cell.FormattedValue == null ? "" : cell.FormattedValue.ToString();
                    DrawCell(g, rect, text, cell.InheritedStyle.Font ?? DGV.Font, cell.InheritedStyle.ForeColor);
                    x += rect.Width;
                }
                IncrCurrentY(row.Height);
            }
        }

        /// <summary>
        /// Frames the cell and writes its text from a point, cut short to the cell's width like
        /// the grid on screen: Mono's printing loses text laid out in a rectangle or clipped.
        /// </summary>
        private static void DrawCell(Graphics g, RectangleF rect, string text, Font font, Color color)
        {
            g.DrawRectangle(Pens.Gray, rect.X, rect.Y, rect.Width, rect.Height);
            while (text.Length > 0 && g.MeasureString(text, font).Width > rect.Width - 2)
            {
                text = text.Substring(0, text.Length - 1);
            }
            using (Brush brush = new SolidBrush(color))
            {
                g.DrawString(text, font, brush, rect.X + 2, rect.Y + (rect.Height - font.Height) / 2);
            }
        }
    }
}
