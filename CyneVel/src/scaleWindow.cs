/*
 * Edits the scales of the shared bundle data; each scale is a pair of point numbers with a length,
 * a check flag and a read-only deviation. The constructor copies BundleViewData.Scales into a
 * local list and binds the grid to it, so grid edits, added rows and checkbox toggles change only
 * that copy. addSelected_Click appends a scale measured between two selected 3D points, and
 * deleteButton_Click removes rows from both lists together. ok_Click checks every grid row and
 * only then hands the local list to BundleViewData.Update. UpdateContent rebuilds the copy from
 * the global list and drops any edits that were not applied.
 */
using CoreObjects;
using SharedDataStructures;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CyneVel
{
    public partial class scaleWindow : windowTemplateTool
    {
        public scaleWindow(MDIParent _parent)
            : base(_parent)
        {
            // InitializeComponent must run first because every later step configures the
            // scaleGridView it creates.
            InitializeComponent();

            //DataGridView defaults.
            scaleGridView.AutoGenerateColumns = false;


            //Load scales
            updateLocalScales();
            // The local list is filled before binding; with AutoGenerateColumns off, only the five
            // columns added below show its data.
            scaleGridView.DataSource = scales;

            //Set data to fit
            scaleGridView.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCellsExceptHeader);

            //Column headers
            scaleGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;


            // Column order matters elsewhere: ok_Click reads cells 0 to 2 as numbers and cell 3 as
            // a bool, so inserting or reordering columns here shifts those reads.
            scaleGridView.Columns.Add(new DataGridViewTextBoxColumn());
            scaleGridView.Columns.Add(new DataGridViewTextBoxColumn());
            scaleGridView.Columns.Add(new DataGridViewTextBoxColumn());
            scaleGridView.Columns.Add(new DataGridViewCheckBoxColumn());
            scaleGridView.Columns.Add(new DataGridViewTextBoxColumn());

            //Set the fields in the columns
            scaleGridView.Columns[0].DataPropertyName = "Point1";
            scaleGridView.Columns[0].HeaderText = Properties.scaleWindowResources.Punkt1;
            scaleGridView.Columns[0].ReadOnly = true;          

            scaleGridView.Columns[1].DataPropertyName = "Point2";
            scaleGridView.Columns[1].HeaderText = Properties.scaleWindowResources.Punkt2;
            scaleGridView.Columns[1].ReadOnly = true;

            scaleGridView.Columns[2].DataPropertyName = "ScaleValue";
            scaleGridView.Columns[2].HeaderText = Properties.scaleWindowResources.Maßstab;
            scaleGridView.Columns[2].ReadOnly = false;


            scaleGridView.Columns[3].DataPropertyName = "IsCheck";
            scaleGridView.Columns[3].HeaderText = CyneVel.Properties.scaleWindowResources.NurKontrolle;
            scaleGridView.Columns[3].ReadOnly = false;

            scaleGridView.Columns[4].DataPropertyName = "deviation";
            scaleGridView.Columns[4].HeaderText = CyneVel.Properties.scaleWindowResources.Abweichung;
            scaleGridView.Columns[4].ReadOnly = true;
            



            //General style
            scaleGridView.DefaultCellStyle.Font = new Font("Tahoma", 8);





            //DataGridView loaded columns settings.
            int count = 0;
            foreach (DataGridViewColumn column in scaleGridView.Columns)
            {

                column.SortMode = DataGridViewColumnSortMode.NotSortable;
                column.Resizable = DataGridViewTriState.False;

                // The two point-number columns get a fixed 50 pixels; the length, check and
                // deviation columns share the remaining width.
                if (count < 2)
                    column.Width = 50;
                else
                    column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;


                count++;
            }
        }

        #region Local scales
        /// <summary>
        /// Working copy the grid is bound to, separate from BundleViewData.Scales; the global list
        /// changes only through deleteButton_Click and ok_Click.
        /// </summary>
        CoreObjects.ScaleList scales = new CoreObjects.ScaleList();

        public void updateLocalScales()
        {
            // The list is rebuilt from scratch rather than merged, so rows added or edited locally
            // but not yet applied are lost.
            scales.Clear();

            foreach (Scale scale in BundleViewData.Scales)
            {
                // New Scale objects are built instead of reusing the global ones, so editing a
                // grid cell does not write into the global list; each copy is given the global
                // point list.
                scales.Add(new CoreObjects.Scale(scale.Point1, scale.Point2, scale.ScaleValue, scale.IsCheck, BundleViewData.points3D));
            }
        }
        /// <summary>
        /// Has an EventHandler signature so it can be subscribed to events; ok_Click also calls it
        /// to throw away rejected edits.
        /// </summary>
        public void UpdateContent(object sende, EventArgs e)
        {
            updateLocalScales();
        }


        private void scaleWindow_Load(object sender, EventArgs e)
        {
            // The constructor switched header auto-sizing off while the columns were set up; it is
            // turned back on once the form loads.
            scaleGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        }


        private void dataGridView1_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            e.Cancel = false; //Not nice, but only user can enter anything - therefore it is save.
            // Raised when a typed value cannot be converted to the bound property's type, for
            // example letters in the length column.
            MessageBox.Show(CyneVel.Properties.scaleWindowResources.BitteGebenSieZahlenEin, CyneVel.Properties.scaleWindowResources.Fehler, MessageBoxButtons.OK, MessageBoxIcon.Error);

            Show();
        }

        
        
        /// <summary>
        /// Deletes local and corresponding global scales.
        /// </summary>
        public void deleteButton_Click(object sender, EventArgs e)
        {
            // Rows are removed one at a time from the highest selected index down, and the
            // selection count is read again after each removal, so a removal never shifts the
            // indices still waiting.
            int selectedRowCount = scaleGridView.Rows.GetRowCount(DataGridViewElementStates.Selected);

            if (selectedRowCount > 0)
            {
                while (selectedRowCount > 0)
                {
                    int mostRecentlySelectedRow = scaleGridView.Rows.GetLastRow(DataGridViewElementStates.Selected);

                    //First check if the scale is a check (is "false" necessary? If it is a deviation, IsCheck must be false!). If not, do not delte it.
                    if (BundleViewData.Scales.Count > mostRecentlySelectedRow && !BundleViewData.Scales[mostRecentlySelectedRow].IsCheck )
                    {
                        // The local row index is used directly as an index into the global list;
                        // rows beyond the global count, such as ones just added and not yet
                        // applied, skip this check. A refusal returns at once, so rows already
                        // removed in this click stay removed.
                        MessageBox.Show("Only verification scales can be deleted. Tick the checkbox, click apply and delete then.");
                        return;
                    }
                    int globalCount = BundleViewData.Scales.Count;
                    // The global scale is found by its point pair, not by index; NeedToSave is set
                    // only if the removal actually shrank the global list, so it stays unset for a
                    // row that exists only locally.
                    BundleViewData.Scales.Remove(scales[mostRecentlySelectedRow].Point1, scales[mostRecentlySelectedRow].Point2);
                    if (BundleViewData.Scales.Count < globalCount)
                        BundleViewData.NeedToSave = true;
                    scales.RemoveAt(mostRecentlySelectedRow);
                
                    selectedRowCount = scaleGridView.Rows.GetRowCount(DataGridViewElementStates.Selected);

                }
            }


        }
        
        /// <summary>
        /// Updates global scales by the entered or selected local ones.
        /// </summary>
        public void ok_Click(object sender, EventArgs e)
        {

            //Only one nonCheckScale is allowed
            Scale targetScale = null;
            // targetScale ends as the last non-check scale in the local list, which already holds
            // checkbox changes because edits are committed on every dirty-state change.
            int nonCheckScaleCount = 0;
            foreach (Scale scale in scales)
                if (!scale.IsCheck)
                {
                    nonCheckScaleCount++;
                    targetScale = scale;
                }

            // Unless BundleViewData.moreThanOneScale allows it, two or more non-check scales are
            // refused before any row is checked.
            if (!BundleViewData.moreThanOneScale && nonCheckScaleCount > 1)
            {
                MessageBox.Show(this.Owner, CyneVel.Properties.scaleWindowResources.OnlyOnceTargetScale, CyneVel.Properties.scaleWindowResources.OnlyOnceTargetScaleTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

                //Stores all point numbers for input checking
            List<int> pointNumbers = new List<int>();
            // Collected once so that each row's point numbers can be checked for existence below.
            foreach (Points3D point in BundleViewData.points3D)
            {
                pointNumbers.Add(point.Number);
            }

            //Check input values
            bool onlyCheckScales = true;

            //Save data from datagridview before refreshing gridview. Format- row/column
            double[,] scaleInput = new double[scaleGridView.Rows.Count, 4];

            

            // Values are read from the grid cells rather than the Scale objects, and nothing
            // reaches the global data until every row passes.
            for (int i = 0; i < scaleGridView.Rows.Count; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    // A value that does not parse leaves 0 in scaleInput, so an unparseable point
                    // number is caught by the zero test below and an unparseable length by the
                    // length test.
                    double.TryParse(scaleGridView.Rows[i].Cells[j].Value.ToString(), out scaleInput[i, j]);
                }
                try
                {
                    // A value that cannot be unboxed to bool, such as an empty cell, falls into
                    // the catch and is treated as unchecked, that is, as a real scale.
                    if ((bool)scaleGridView.Rows[i].Cells[3].Value)
                        scaleInput[i, 3] = 1;
                    else
                    {
                        scaleInput[i, 3] = 0;
                        onlyCheckScales = false;
                    }
                }
                catch
                {
                    scaleInput[i, 3] = 0;
                    onlyCheckScales = false;
                }


                //Check for unvalid numbers.
                #region Input tests
                if (scaleInput[i, 0] == 0 || scaleInput[i, 1] == 0)
                {
                    MessageBox.Show(CyneVel.Properties.scaleWindowResources.EnterPointsPairwise, CyneVel.Properties.scaleWindowResources.Fehler, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                if (scaleInput[i, 0] == scaleInput[i, 1])
                {
                    // The row number in the message is 1-based, so the first grid row is reported
                    // as row 1.
                    MessageBox.Show(string.Format(CyneVel.Properties.scaleWindowResources.EnterDifferentPoints, i+1), CyneVel.Properties.scaleWindowResources.Fehler, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                

                //user wants to define scales to adapters or geometries; such scales would result in wrong adapter/geometry xyz-values after SA. ouch.
                for (int j=0; j<2; j++)
                if (scaleInput[i,j] >= CoreObjects.Options.adapterStartingPointNumber && scaleInput[i,j] < CoreObjects.Options.geometryEndingPointNumber) 
                {
                    // Point numbers from adapterStartingPointNumber up to, but not including,
                    // geometryEndingPointNumber are refused; addSelected_Click rejects the same
                    // range.
                    MessageBox.Show(CyneVel.Properties.scaleWindowResources.noAdaptersOrGeometriesAsScalePoints, CyneVel.Properties.scaleWindowResources.Fehler, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (scaleInput[i, 2] <= 0)
                {
                    MessageBox.Show(String.Format(CyneVel.Properties.scaleWindowResources.EnterLengthGreaterZero, i+1), CyneVel.Properties.scaleWindowResources.Fehler, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
              
                // The cast truncates, so an entered 12.7 is looked up as point 12.
                if (!pointNumbers.Contains((int)scaleInput[i, 0]) || !pointNumbers.Contains((int)scaleInput[i, 1]))
                {
                    MessageBox.Show(String.Format(CyneVel.Properties.scaleWindowResources.EnterExistingNumber, i+1), CyneVel.Properties.scaleWindowResources.Fehler, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                #endregion Input tests

            }//at this point the scales table should not contain exaggerated values

            // At least one row must be a non-check scale; if none is, the local edits are
            // discarded by reloading from the global list.
            if (onlyCheckScales)
            {
                MessageBox.Show(CyneVel.Properties.scaleWindowResources.MindestensEinMaßstabMussNichtAlsKontrollma, CyneVel.Properties.scaleWindowResources.Fehler, MessageBoxButtons.OK, MessageBoxIcon.Error);
                UpdateContent(this, new EventArgs());
                return;
            }
            if (scaleGridView.Rows.Count < 1)
            {
                MessageBox.Show(CyneVel.Properties.scaleWindowResources.EsMussMindestensEinMaßstabVorhandenSein, CyneVel.Properties.scaleWindowResources.Fehler, MessageBoxButtons.OK, MessageBoxIcon.Error);
                UpdateContent(this, new EventArgs());
                return;
            }

            if (targetScale == null)
                return;

            double realScale = targetScale.ScaleValue + targetScale.deviation;
            double scaleFactor = targetScale.ScaleValue / realScale;

            // Update receives the whole local list; an empty return string means success, and any
            // other text is shown as an error.
            string errorMessage = BundleViewData.Update(scales);

            if (errorMessage != "")
            {
                MessageBox.Show(errorMessage, CyneVel.Properties.scaleWindowResources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            {
                // These refresh steps run whether or not Update reported an error, so the grid,
                // the image menu items and the geometry grid always redraw from the current state.
                scaleGridView.Refresh();
                MDIParentForm.refreshImageMenuItems();
                MDIParentForm.GeometryWindow.geometryDataGridView.Invalidate();
                return;
            }
        }



        /// <summary>
        /// Adds exactly 2 selected points to the global and locally scale list.
        /// </summary>
        public void addSelected_Click(object sender, EventArgs e)
        {
            
            // Exactly two points must be selected; any other count, zero included, only shows a
            // message.
            if (BundleViewData.points3D.CountSelected == 2)
            {
                // ReturnFirstSelected(0) and ReturnFirstSelected(1) give the first and second
                // selected entries. They are turned into indices to read coordinates and are also
                // passed as the new scale's two points.
                int p1Index = BundleViewData.points3D.GetPointIndex(BundleViewData.points3D.ReturnFirstSelected(0));
                int p2Index = BundleViewData.points3D.GetPointIndex(BundleViewData.points3D.ReturnFirstSelected(1));

                Points3D point1 = BundleViewData.points3D[p1Index];
                Points3D point2 = BundleViewData.points3D[p2Index];

                if ((point1.Number >= CoreObjects.Options.adapterStartingPointNumber && point1.Number < CoreObjects.Options.geometryEndingPointNumber) ||
                    (point2.Number >= CoreObjects.Options.adapterStartingPointNumber && point2.Number < CoreObjects.Options.geometryEndingPointNumber))
                {
                    MessageBox.Show(CyneVel.Properties.scaleWindowResources.noAdaptersOrGeometriesAsScalePoints, CyneVel.Properties.scaleWindowResources.Fehler, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // The starting length is the Euclidean distance between the two points, rounded to
                // three decimals; for example, (0,0,0) and (3,4,0) give 5.000, and (0,0,0) and
                // (1,1,1) give 1.732.
                double calculatedScale = System.Math.Round(System.Math.Sqrt(System.Math.Pow(point1.X - point2.X, 2) +
                                                                   System.Math.Pow(point1.Y - point2.Y, 2) +
                                                                   System.Math.Pow(point1.Z - point2.Z, 2)),3);

                // The new scale is a non-check scale and goes only into the local list; the global
                // list gets it when ok_Click passes the list to BundleViewData.Update.
                scales.Add(new CoreObjects.Scale(BundleViewData.points3D.ReturnFirstSelected(0),
                                                                    BundleViewData.points3D.ReturnFirstSelected(1),
                                                                    calculatedScale, false, BundleViewData.points3D));


                // The selection is cleared so the next two points can be picked, and
                // DrawScalesEvent lets subscribers redraw the scales.
                BundleViewData.points3D.ClearSelection();
                OnDrawScales();

            }
            else
                MessageBox.Show(CyneVel.Properties.scaleWindowResources.ExactlyTwoPointsHaveToBeSelected, CyneVel.Properties.scaleWindowResources.Fehler, MessageBoxButtons.OK, MessageBoxIcon.Error);

        }
        
        public event DrawScalesHandler DrawScalesEvent;
        /// <summary>
        /// Raises DrawScalesEvent only when a handler is attached, because invoking a null delegate
        /// would throw.
        /// </summary>
        private void OnDrawScales()
        {
            if (DrawScalesEvent != null)
            {
                DrawScalesEvent();
            }
        }
        #endregion Local scales

        protected override void WndProc(ref Message m)
        {

            const int WM_ACTIVATE = 0x0006;
            const int WA_CLICKACTIVE = 2;

            switch (m.Msg)
            {
                case WM_ACTIVATE:
                    {
                        // WA_CLICKACTIVE means a mouse click activated the window. The toolstrip
                        // item under the cursor is then clicked from code, so one click both
                        // activates the window and runs the button instead of being used up on
                        // activation.
                        if (m.WParam.ToInt32() == WA_CLICKACTIVE)
                        {
                            Point p = this.toolStrip1.PointToClient(Cursor.Position);
                            ToolStripItem item = this.toolStrip1.GetItemAt(p);
                            if (item != null)
                                item.PerformClick();
                        }
                        break;

                    }
            }

            // Every message, including a handled activation, still goes on to the base handler.
            base.WndProc(ref m);
        }

        /// <summary>
        /// Causes the commit or rollback process that the DataGridView uses for cell edits.
        /// to be called immediately after the value of a cell is modified.
        /// This will prevent the events from happening too late.
        /// </summary>
        private void scaleGridView_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // Committing on every dirty change moves checkbox toggles into the bound Scale objects
            // at once; ok_Click depends on this when it counts non-check scales in the local list.
            if (this.scaleGridView.IsCurrentCellDirty)
            {
                this.scaleGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }

        }

    }
}
