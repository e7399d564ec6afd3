/*
 * Prints the second and third report pages and handles the form's import, export, license and help
 * menu commands. Every print helper reads the vertical cursor of the shared row printer
 * _dgvPrinter and then advances it, so drawing steps must run in order and move the cursor by what
 * they drew. PrintPage2 keeps its place in two text lists in _currentWarning and _currentError, so
 * a later call can resume on a new page. Import goes from a file dialog to an ImportExport form
 * whose UpdateData event reloads _base and refills the four grids. The license commands rebuild
 * _base and reset which menu items are enabled.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Drawing;
using ZedGraph;
using Label = System.Windows.Forms.Label;

namespace DebtManager
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Returns true when a text list ran off the page and must continue on another page, and
        /// false when everything fit. The last curve of creditChart pairs with _currentWarning and
        /// the one before it with _currentError. Each counter holds the index of the first point
        /// still to print. For example, if the last curve has 30 points and PrintLine fails at
        /// point 18, _currentWarning becomes 18 and _extraPages rises by one. The next call then
        /// skips the charts and resumes at point 18.
        /// </summary>
        private bool PrintPage2( Graphics g )
        {

            // The charts and score card are drawn only while both counters are still zero, which
            // is the first pass before any list has been split.
            if ( _currentWarning == 0 && _currentError == 0 )
            {
                _dgvPrinter.ResetPagePosition();
                PrintSectionHeader( g, lblFutureAnalysis );
                _dgvPrinter.IncrCurrentY( 6 );

                using ( Image image = debtChart.GraphPane.GetImage() )
                    g.DrawImageUnscaled( image, new Point(80, (int)_dgvPrinter.CurrentYPos) );
                // The cursor moves by the chart control's height, not by the height of the image
                // that was drawn.
                _dgvPrinter.IncrCurrentY( debtChart.Height );

                _dgvPrinter.IncrCurrentY( 6 );
                _dgvPrinter.IncrCurrentY( 6 );

                using ( Image image = creditChart.GraphPane.GetImage() )
                    g.DrawImageUnscaled( image, new Point( 80, (int)_dgvPrinter.CurrentYPos ) );
                _dgvPrinter.IncrCurrentY( creditChart.Height );

                _dgvPrinter.IncrCurrentY( 6 );

                // PrintDGV adds its own 10-unit gap and header before the grid.
                PrintDGV( g, lblProjected, scoreCard );
            }


            CurveList cl = this.creditChart.GraphPane.CurveList;

            if ( cl.Count > 0 )
            {
                CurveItem ci = cl[cl.Count - 1];

                // The exact-type test excludes other curve kinds, including any type derived from
                // BarItem. The index test skips a list whose points are already all printed.
                if ( ci.GetType() == typeof( BarItem ) && _currentWarning < ci.Points.Count )
                {
                     // On a continued page the list heading and its rule are drawn again before
                     // printing resumes at the saved index.
                     g.DrawString( ci.Label.Text, lblAllocation.Font,
                          new SolidBrush(lblAllocation.ForeColor),
                         new PointF(40, _dgvPrinter.CurrentYPos) );

                     _dgvPrinter.IncrCurrentY( lblAllocation.Font.Height );

                    g.DrawLine( new Pen( new SolidBrush(blueLine.BackColor) ),
                        new Point(40, (int)_dgvPrinter.CurrentYPos), new Point(_dgvPrinter.RightMarginLocation, (int)_dgvPrinter.CurrentYPos)
                        );

                     _dgvPrinter.IncrCurrentY( blueLine.Height );

             
                    for (int i = _currentWarning; i < ci.Points.Count; i++)
                    {
                        PointPair p = ci.Points[i];

                        // Each point's Tag is cast to string and printed as one line. When
                        // PrintLine returns false, that line did not fit and becomes the first
                        // line of the next page.
                        if( !PrintLine( g, (string)p.Tag, lblTotalDebt.ForeColor, lblTotalDebt.Font ) )
                        {
                            _currentWarning = i;
                            _extraPages++;   
                            return true; 
                        }
                    }
                    // The list is done: a continued page skips it.
                    _currentWarning = ci.Points.Count;
                }
            }

            if (cl.Count > 1)
            {
                CurveItem ci = cl[cl.Count - 2];

                // This list is printed below the first one, after a 6-unit gap.
                if (ci.GetType() == typeof(BarItem) && _currentError < ci.Points.Count)
                {
                    _dgvPrinter.IncrCurrentY( 6 );

                    g.DrawString(ci.Label.Text, lblAllocation.Font,
                         new SolidBrush(lblAllocation.ForeColor),
                        new PointF(40, _dgvPrinter.CurrentYPos));

                    _dgvPrinter.IncrCurrentY( lblAllocation.Font.Height );

                    g.DrawLine( new Pen( new SolidBrush(blueLine.BackColor) ),
                        new Point(40, (int)_dgvPrinter.CurrentYPos), new Point(_dgvPrinter.RightMarginLocation, (int)_dgvPrinter.CurrentYPos)
                        );

                    _dgvPrinter.IncrCurrentY(blueLine.Height);


                    for (int i = _currentError; i < ci.Points.Count; i++)
                    {
                        PointPair p = ci.Points[i];

                        if (!PrintLine(g, (string)p.Tag, lblTotalDebt.ForeColor, lblTotalDebt.Font))
                        {
                            _currentError = i;
                            _extraPages++;
                            return true;
                        }
                    }
                }
            }

            // Reaching here means every list in this pass fit on the page.
            return false;
        }

        /// <summary>
        /// Draws the four data grids one after another in this fixed order, each with a gap, a
        /// heading and a rule, starting from the current cursor.
        /// </summary>
        private void PrintPage3(Graphics g)
        {
            PrintDGV( g, lblDebts, debtList );
            PrintDGV( g, lblExpenses, expenseList );
            PrintDGV( g, lblIncome, incomeList );
            PrintDGV (g, lblAssets, assetList );     
        }

        /// <summary>
        /// Draws the label at x = 40, moves down by the font height, and then draws a rule in
        /// blueLine's BackColor from x = 40 to the right margin. It finishes by moving the cursor
        /// down by blueLine's height, so the next item starts below the rule.
        /// </summary>
        private void PrintSectionHeader( Graphics g, Label lbl )
        {
            g.DrawString( lbl.Text, lbl.Font, 
                 new SolidBrush(lbl.ForeColor),
                new PointF(40, _dgvPrinter.CurrentYPos) );

            _dgvPrinter.IncrCurrentY( lbl.Font.Height );

            g.DrawLine( new Pen( new SolidBrush(blueLine.BackColor) ),
                new Point(40, (int)_dgvPrinter.CurrentYPos), new Point(_dgvPrinter.RightMarginLocation, (int)_dgvPrinter.CurrentYPos)
                );

            _dgvPrinter.IncrCurrentY( blueLine.Height );
        }

                
        /// <summary>
        /// DGV and Indentation are set on the shared printer immediately before DrawDataGridView,
        /// because that call draws whichever grid and indentation were last assigned.
        /// </summary>
        private void PrintDGV( Graphics g, Label lbl, DataGridView dgv )
        {
            _dgvPrinter.IncrCurrentY( 10 );
            PrintSectionHeader( g, lbl );

            _dgvPrinter.DGV = dgv;
            _dgvPrinter.Indentation = 40;
            _dgvPrinter.DrawDataGridView( g );
        }

        /// <summary>
        /// The indentation argument shifts only the label. The grid is still drawn at the fixed
        /// indentation of 40.
        /// </summary>
        private void PrintDGVNoUnderline( Graphics g, Label lbl, DataGridView dgv, int indentation )
        {
            // With an indentation of 20, the label is drawn at x = 60.
            g.DrawString( lbl.Text, lbl.Font, 
                new SolidBrush(lbl.ForeColor),
                new PointF(40 + indentation, _dgvPrinter.CurrentYPos) );

            _dgvPrinter.IncrCurrentY( lbl.Font.Height );

            _dgvPrinter.DGV = dgv;
            _dgvPrinter.Indentation = 40;
            _dgvPrinter.DrawDataGridView( g );

            // Leaves a 12-unit gap after the grid for whatever is printed next.
            _dgvPrinter.IncrCurrentY( 12 );
        }

        


        /// <summary>
        /// Does nothing when _base.CanLoad() is false. The import itself runs in ImportFile_FileOk
        /// once the user picks a file.
        /// </summary>
        private void ImportFile( object sender, EventArgs e )
        {
            if( _base.CanLoad() )
            {
                OpenFileDialog fd = new OpenFileDialog();
                fd.InitialDirectory = DataPath;
                fd.Filter = "Exported financial data files (*.exportdebt)|*.exportdebt";
                fd.FileOk += new System.ComponentModel.CancelEventHandler( this.ImportFile_FileOk );
                fd.ShowDialog();
            }
        }

        private void ExportFile( object sender, EventArgs e )
        {
            SaveFileDialog fd = new SaveFileDialog();
            fd.FileOk += new System.ComponentModel.CancelEventHandler( this.ExportFile_FileOk );
            fd.InitialDirectory = DataPath;
            // GetFileNameWithoutExtension strips both the folder and the extension, so a current
            // file named budget.xml suggests budget.exportdebt.
            fd.FileName = Path.GetFileNameWithoutExtension( _fileName ) + ".exportdebt";
            fd.Filter = "Exported financial data files (*.exportdebt)|*.exportdebt";
            fd.ShowDialog();
        }

        private void ExportFile_FileOk( object sender, System.ComponentModel.CancelEventArgs e )
        {
            if( !e.Cancel )
            {

                string filename = ( (SaveFileDialog)sender ).FileName;

                ImportExport frm = new ImportExport();
                // The export path passes true and the current contents. The import path passes
                // false with an empty string and instead listens for UpdateData.
                frm.LoadData( true, filename, _base.Contents );
                frm.ShowDialog( this );
                frm.Dispose();
            }
        }

        private void ImportFile_FileOk( object sender, System.ComponentModel.CancelEventArgs e )
        {
            if( !e.Cancel )
            {
                string filename = ( (OpenFileDialog)sender ).FileName;

                ImportExport frm = new ImportExport();
                frm.UpdateData += new EventHandler<IOArgs>( ImportExport_UpdateData );
                frm.LoadData( false, filename, "" );
                frm.ShowDialog( this );
                frm.Dispose();
            }
        }


        /// <summary>
        /// Runs when the import form raises UpdateData with the imported text in IOArgs.Data.
        /// </summary>
        private void ImportExport_UpdateData( object sender, EventArgs e )
        {
            string data = ( (IOArgs)e ).Data;

            // Pending changes are saved before ClearData empties the current data, because they
            // would be lost otherwise.
            SaveChanges( null, null );

            ClearData();

            // Load returning true is the failure case here. CanLoad then decides whether the
            // generic load error or the evaluation-expiry notice is shown.
            if ( _base.Load( data ) )
            {
                if( _base.CanLoad() )
                {
                    MessageBox.Show( this, "Error loading project file.  Please contact Mirolin Software support for assistance.", "Load Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Error );
                }
                else
                {
                    MessageBox.Show( this, "You are currently running an evaluation copy of Ultimate Debt Manager, and the evaluation period has expired for this file.", 
                        "Expiration notice", MessageBoxButtons.OK, MessageBoxIcon.Warning );
                }
            }
            else
            {
                saveToolStripMenuItem.Enabled = true;
                
                this.Text = _base.Title + " - [Imported Project]";
                int r;

                // Debts are matched from the document root, while assets, income and expenses are
                // matched by descendant paths anywhere in the document. Each row is added empty
                // first and then filled from its node and the node's id attribute.
                foreach( XmlNode debtNode in _base.Nodes("./finances/debts/debt") )
                {
                    r = debtList.Rows.Add();
                    AddUpdateDebtListItem( debtList.Rows[r], debtNode, debtNode.Attributes["id"].Value, true );
                }

                foreach( XmlNode node in _base.Nodes("//reserves/asset") )
                {
                    r = assetList.Rows.Add();
                    AddUpdateAssetListItem( assetList.Rows[r], node, node.Attributes["id"].Value );
                }

                
                foreach ( XmlNode node in _base.Nodes("//income/income") )
                {
                    r = incomeList.Rows.Add();
                    AddUpdateCreditListItem( incomeList.Rows[r], node, node.Attributes["id"].Value );
                }

                foreach ( XmlNode node in _base.Nodes("//expenses/expense") )
                {
                    r = expenseList.Rows.Add();
                    AddUpdateExpenseListItem( expenseList.Rows[r], node, node.Attributes["id"].Value );
                }

                
                {
                    XmlNode nodeFinances = _base.Node( "./finances" );
                    // A missing analysis attribute sets the slider to the midpoint, for example 5
                    // when Maximum is 10. A present attribute must parse as an integer, or
                    // int.Parse throws.
                    comfortLevel.Value = nodeFinances.Attributes["analysis"] == null ? comfortLevel.Maximum / 2 : int.Parse( nodeFinances.Attributes["analysis"].Value );
                }

            }

            // Summaries and the comfort-level handler run after both success and failure, so the
            // display matches whatever data is now loaded.
            ComputeSummaries();
            analysisComfortLevel_ValueChanged( null, null );

            // Marks the form as changed after any import attempt.
            _updated = true;
        }

        private void getMachineCodeToolStripMenuItem_Click( object sender, EventArgs e )
        {
            MachineCode frm = new MachineCode( _base.MachineCode() );
            frm.ShowDialog(this);
        }

        private void applyUserCodeToolStripMenuItem_Click( object sender, EventArgs e )
        {
            // The user code is typed into the form, so it starts with an empty string.
            // loadLicenseToolStripMenuItem_Click passes a chosen file name instead.
            ImportLic frm = new ImportLic( _settings, _base.MachineCode() );
            frm.UpdateData += new EventHandler<IOArgs>( ImportLic_UpdateData );
            frm.LoadData("");
            frm.ShowDialog(this);
        }

        private void loadLicenseToolStripMenuItem_Click( object sender, EventArgs e )
        {
            OpenFileDialog fd = new OpenFileDialog();
            fd.InitialDirectory = DataPath;
            fd.Filter = "License files (*.lic)|*.lic";
            fd.FileOk += new System.ComponentModel.CancelEventHandler( this.ImportLic_FileOk );
            fd.ShowDialog();
        }

        private void ImportLic_FileOk( object sender, System.ComponentModel.CancelEventArgs e )
        {
            if( !e.Cancel )
            {
                string filename = ( (OpenFileDialog)sender ).FileName;

                ImportLic frm = new ImportLic( _settings, _base.MachineCode() );
                frm.UpdateData += new EventHandler<IOArgs>( ImportLic_UpdateData );
                frm.LoadData( filename );
                frm.ShowDialog( this );
            }
        }

        private void ImportLic_UpdateData( object sender, EventArgs e )
        {
            // _base is rebuilt from settings and DataPath so the newly applied license state takes
            // effect before the menus are re-evaluated.
            _base = new Refactor( _settings, DataPath );


            // Applying a user code needs an existing, not yet set license. Loading a license file
            // or getting a machine code is offered only when none exists. Import additionally
            // requires both Exists and Set.
            applyUserCodeToolStripMenuItem.Enabled = _base.Exists && !_base.Set;
            loadLicenseToolStripMenuItem.Enabled = !_base.Exists;
            getMachineCodeToolStripMenuItem.Enabled = !_base.Exists;
            saveAsToolStripMenuItem.Enabled = _base.CanLoad();
            exportToolStripMenuItem.Enabled = _base.CanLoad();
            importToolStripMenuItem.Enabled = _base.CanLoad() && _base.Exists && _base.Set;

            // An empty _fileName means the current finances were never saved to a file.
            if ( _fileName.Length > 0 )
                this.Text = _base.Title + " - " + FileName(_fileName);
            else
                this.Text = _base.Title + " - [New Finances]";

        }



        private void manualToolStripMenuItem_Click( object sender, EventArgs e )
        {
            Help.ShowHelp( this, helpProvider1.HelpNamespace );
        }

        private void onTheWebToolStripMenuItem_Click( object sender, EventArgs e )
        {
            Process.Start( "http://www.product-home.example" );
        }

        private void checkForUpdateToolStripMenuItem_Click( object sender, EventArgs e )
        {
            // The running product version is appended as the query value so the update page can
            // compare it.
            Process.Start( "http://www.vendor.example/updates/current.aspx?current=" + Application.ProductVersion );
        }

        /// <summary>
        /// Disposes the designer-created components only when called from Dispose(), not from a
        /// finalizer, and then lets the base form release its own resources.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
    }
}
