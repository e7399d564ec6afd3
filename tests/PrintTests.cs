/*
 * Checks DataGridViewPrinter against a fixed portrait page: first its vertical cursor and
 * page-full signal, then a grid drawn through Graphics onto a bitmap. MakePrinter gives each test
 * a fresh printer on an 850 x 1100 page with 40-unit margins, so the cursor starts at y 40.
 */
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using Xunit;

namespace DebtManager.Tests
{
    public class PrintTests
    {
        // A 850 x 1100 page with 40 unit margins: printable from y 40 to y 1060.
        private static DataGridViewPrinter MakePrinter()
        {
            PrintDocument doc = new PrintDocument();
            doc.DefaultPageSettings.PaperSize = new PaperSize("Test", 850, 1100);
            doc.DefaultPageSettings.Landscape = false;
            doc.DefaultPageSettings.Margins = new Margins(40, 40, 40, 40);
            return new DataGridViewPrinter(doc, false, false);
        }

        [Fact]
        public void IncrCurrentY_ReportsFullPageOnlyPastBottomMargin()
        {
            DataGridViewPrinter printer = MakePrinter();
            Assert.Equal(40f, printer.CurrentYPos);
            // The right margin sits at 850 wide less the 40-unit right margin.
            Assert.Equal(810, printer.RightMarginLocation);

            // 40 + 1020 lands exactly on the bottom of the printable area, 1060, and that still
            // fits; one more unit, 1061, reports a full page.
            Assert.False(printer.IncrCurrentY(1020));
            Assert.Equal(1060f, printer.CurrentYPos);
            Assert.True(printer.IncrCurrentY(1));

            printer.ResetPagePosition();
            Assert.Equal(40f, printer.CurrentYPos);
        }

        [Fact]
        public void DrawDataGridView_DrawsVisibleColumnsAndRowsOnly()
        {
            DataGridViewPrinter printer = MakePrinter();
            using (DataGridView grid = new DataGridView())
            using (Bitmap page = new Bitmap(850, 1100))
            using (Graphics g = Graphics.FromImage(page))
            {
                g.Clear(Color.White);
                grid.Columns.Add("id", "id");
                grid.Columns[0].Visible = false;
                grid.Columns.Add("name", "Name");
                grid.Columns.Add("amount", "Amount");
                grid.Rows.Add("1", "Rent", "$800.00");
                grid.Rows.Add("2", "Food", "$300.00");
                // Two rows and the new-row placeholder.
                Assert.Equal(3, grid.Rows.Count);
                // Only the two visible columns are summed, because the hidden id column must add
                // nothing to the drawn width.
                int width = grid.Columns[1].Width + grid.Columns[2].Width;

                printer.DGV = grid;
                printer.Indentation = 40;
                printer.DrawDataGridView(g);

                // The expected cursor is the top margin plus the header and the two data rows; the
                // new-row placeholder is left out of the sum.
                float expected = 40 + grid.ColumnHeadersHeight + grid.Rows[0].Height + grid.Rows[1].Height;
                Assert.Equal(expected, printer.CurrentYPos);
                // The grey header spans the two visible columns and stops there: the hidden id
                // column takes no room.
                Assert.Equal(Color.LightGray.ToArgb(), page.GetPixel(40 + width - 5, 45).ToArgb());
                // y 45 is 5 units below the top margin, inside the header band. A point 20 units
                // past the right edge of the two columns must still be background.
                Assert.Equal(Color.White.ToArgb(), page.GetPixel(40 + width + 20, 45).ToArgb());
            }
        }
    }
}
