using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using CoreObjects;
namespace CyneVel
{
    public class geometryTable : CyneVel.windowTemplateTool
    {
        #region DECLARATIONS

        GeometryList geometryList;
        Points3DList points3D;

        #endregion

        private IContainer components;
        private ToolStrip toolStrip1;
        private ToolStripContainer toolStripContainer1;
        private ToolStripButton deleteGeometry_toolStripButton;
        private ToolStripButton selectSelected;
        public DataGridView geometryDataGridView;
        private ToolStripButton regenerate;
        public ToolStripButton createDeformation;
        private ToolStripButton disableButton;
        private ToolStripButton selectGeometryPoint;
        private ToolStripButton showDependencies;
        public ToolStripButton saveSTL;
        private ToolStripButton copyButton;

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 6) // WM_ACTIVATE: the table window gets activated
            {
                if (m.WParam.ToInt32() == 2) // WA_CLICKACTIVE: activated by a mouse click, get directly to wished option
                {
                    // Get position of the mouse click (inside table)
                    System.Drawing.Point p = this.toolStrip1.PointToClient(Cursor.Position);
                    // Runs on item that is in the position of the mouse click
                    this.toolStrip1.GetItemAt(p)?.PerformClick();
                }
            }
            base.WndProc(ref m);
        }

        public geometryTable(MDIParent _MdiParentForm) : base(_MdiParentForm)
        {
            InitializeComponent();


            if (CoreObjects.Options.getPlugInClasstype("IExportClass") == null)
            {
                saveSTL.Visible = false;
                saveSTL.Enabled = false;
            }
            this.geometryList = this.MDIParentForm.BundleViewData.geometryList;
            this.points3D = MDIParentForm.BundleViewData.points3D;

            geometryDataGridView.GridColor = Color.LightGray;
            geometryDataGridView.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            geometryDataGridView.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableWithoutHeaderText;

            this.Height = 350;

            geometryDataGridView.DataSource = geometryList;
            int i = 0;
            geometryDataGridView.Columns[i].DataPropertyName = "Type";
            geometryDataGridView.Columns[i].HeaderText = CyneVel.Properties.geometryTableResources.type;
            i++;
            geometryDataGridView.Columns[i].DataPropertyName = "Name";
            geometryDataGridView.Columns[i].HeaderText = CyneVel.Properties.geometryTableResources.name;
            geometryDataGridView.Columns[i].ReadOnly = false;
            i++;
            geometryDataGridView.Columns[i].DataPropertyName = "Valid";
            geometryDataGridView.Columns[i].HeaderText = CyneVel.Properties.geometryTableResources.active;
            geometryDataGridView.Columns[i].Width = 55;
            i++;
            geometryDataGridView.Columns[i].DataPropertyName = "Value";
            geometryDataGridView.Columns[i].HeaderText = CyneVel.Properties.geometryTableResources.value;
            geometryDataGridView.Columns[i].Width = 55;
            i++;
            geometryDataGridView.Columns[i].DataPropertyName = "IsHidden";
            geometryDataGridView.Columns[i].HeaderText = CyneVel.Properties.geometryTableResources.Hidden;
            geometryDataGridView.Columns[i].Width = 55;
            i++;
            geometryDataGridView.Columns[i].DataPropertyName = "vMaxAbsolutDistance";
            geometryDataGridView.Columns[i].HeaderText = CyneVel.Properties.geometryTableResources.maxDeviation;
            geometryDataGridView.Columns[i].Width = 70;
            i++;
            geometryDataGridView.Columns[i].DataPropertyName = "vMeanAbsolutDistance";
            geometryDataGridView.Columns[i].HeaderText = CyneVel.Properties.geometryTableResources.meanDeviation;
            geometryDataGridView.Columns[i].Width = 70;
            i++;
            geometryDataGridView.Columns[i].DataPropertyName = "vMinAbsolutDistance";
            geometryDataGridView.Columns[i].HeaderText = CyneVel.Properties.geometryTableResources.minDeviation;
            geometryDataGridView.Columns[i].Width = 70;

            i++;

            geometryDataGridView.Columns[i].DataPropertyName = "Point1x";
            geometryDataGridView.Columns[i].HeaderText = "x";
            geometryDataGridView.Columns[i].Width = 55;
            i++;
            geometryDataGridView.Columns[i].DataPropertyName = "Point1y";
            geometryDataGridView.Columns[i].HeaderText = "y";
            geometryDataGridView.Columns[i].Width = 55;
            i++;
            geometryDataGridView.Columns[i].DataPropertyName = "Point1z";
            geometryDataGridView.Columns[i].HeaderText = "z";
            geometryDataGridView.Columns[i].Width = 55;
            i++;
            geometryDataGridView.Columns[i].DataPropertyName = "Point2x";
            geometryDataGridView.Columns[i].HeaderText = "nx";
            geometryDataGridView.Columns[i].Width = 55;
            i++;
            geometryDataGridView.Columns[i].DataPropertyName = "Point2y";
            geometryDataGridView.Columns[i].HeaderText = "ny";
            geometryDataGridView.Columns[i].Width = 55;
            i++;
            geometryDataGridView.Columns[i].DataPropertyName = "Point2z";
            geometryDataGridView.Columns[i].HeaderText = "nz";
            geometryDataGridView.Columns[i].Width = 55;


            i++;
            geometryDataGridView.Columns[i].DataPropertyName = "BasePoint";
            geometryDataGridView.Columns[i].HeaderText = "BasePoint";
            geometryDataGridView.Columns[i].Visible = false;
            i++;
            geometryDataGridView.Columns[i].DataPropertyName = "Normal";
            geometryDataGridView.Columns[i].HeaderText = "Normal";
            geometryDataGridView.Columns[i].Visible = false;
            i++;
            geometryDataGridView.Columns[i].DataPropertyName = "Selected";
            geometryDataGridView.Columns[i].HeaderText = CyneVel.Properties.geometryTableResources.points;
            geometryDataGridView.Columns[i].Visible = false;
            i++;
            geometryDataGridView.Columns[i].DataPropertyName = "Id";
            geometryDataGridView.Columns[i].HeaderText = "Id";
            geometryDataGridView.Columns[i].Visible = false;
            i++;
            geometryDataGridView.Columns[i].DataPropertyName = "SelectedGeometry";
            geometryDataGridView.Columns[i].HeaderText = CyneVel.Properties.geometryTableResources.geometries;
            geometryDataGridView.Columns[i].Visible = false;
            i++;
            geometryDataGridView.Columns[i].DataPropertyName = "typeCode";
            geometryDataGridView.Columns[i].HeaderText = "GeoLibGeometry";
            geometryDataGridView.Columns[i].Visible = false;

            i++;
            geometryDataGridView.Columns[i].DataPropertyName = "InterfaceType";
            geometryDataGridView.Columns[i].HeaderText = "InterfaceType";
            geometryDataGridView.Columns[i].Visible = false;

            i++;
            geometryDataGridView.Columns[i].DataPropertyName = "IsSelected";
            geometryDataGridView.Columns[i].HeaderText = "IsSelected";
            geometryDataGridView.Columns[i].Visible = false;

            i++;
        }

        private void geometryTable_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only the user's close hides the table; cancelling the main window's close of its
            // MDI children would keep the program from ending.
            if (e.CloseReason != CloseReason.UserClosing)
                return;
            e.Cancel = true;
            this.Hide();
        }

        private void geometryTable_Load(object sender, EventArgs e)
        {
            this.Icon = new Icon(this.GetType().Module.Assembly.GetManifestResourceStream
                                ("CyneVel.QuabeBex.ico"));
        }

        public void deleteGeometry_toolStripButton_Click(object sender, EventArgs e)
        {
            deleteselectedGeometry(this);

        }

        public void deleteselectedGeometry(IWin32Window window)
        {
            if (geometryDataGridView.Rows.GetRowCount(DataGridViewElementStates.Selected) > 0)
            {
                if (MessageBox.Show(
                    window,
                    CyneVel.Properties.geometryResources.geometryTable_ReallyDeleteGeometries,
                    CyneVel.Properties.geometryTableResources.doYouWantToContinue,
                    MessageBoxButtons.OKCancel,
                    MessageBoxIcon.Question) == DialogResult.OK)
                {
                    List<int> indizes = new List<int>();
                    for (int i = 0; i < geometryDataGridView.RowCount; i++)
                    {
                        if (geometryDataGridView.Rows[i].Selected)
                        {
                            indizes.Add(i);
                        }
                    }
                    if (!geometryList.deleteGeometry(indizes))
                    {
                        MessageBox.Show(
                            window,
                        CyneVel.Properties.geometryResources.dependentGeometries,
                        CyneVel.Properties.geometryResources.error,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                    }
                    BundleViewData.NeedToSave = true;
                }
            }
            else
            {
                MessageBox.Show(window, 
                    CyneVel.Properties.geometryTableResources.chooseCompleteRows,
                    CyneVel.Properties.geometryTableResources.error,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        public void selectSelected_Click(object sender, EventArgs e)
        {
            SelectPointsFromSelectedGeometry(this);
        }

        public void SelectPointsFromSelectedGeometry(IWin32Window window)
        {
            if (geometryDataGridView.Rows.GetRowCount(DataGridViewElementStates.Selected) == 1)
            {
                int index = geometryDataGridView.Rows.GetFirstRow(DataGridViewElementStates.Selected);
                points3D.ClearSelection();
                points3D.SelectRange(geometryList[index].selected);

                foreach (int i in geometryList[index].selectedGeometry)
                {
                    for (int j = 0; j < index; j++)
                    {
                        if (geometryList[j].id == i)
                        {
                            points3D.Select(geometryList[j].ReturnPointNumber());
                            geometryDataGridView.Rows[j].Selected = true;
                        }
                    }
                }
            }
            else
            {
                MessageBox.Show(window,
                    CyneVel.Properties.geometryTableResources.chooseCompleteRows,
                    CyneVel.Properties.geometryTableResources.error,
                    MessageBoxButtons.OK, 
                    MessageBoxIcon.Error);
            }
        }

        public void RegenerateSelectedGeometry()
        {
            if (geometryDataGridView.Rows.GetRowCount(DataGridViewElementStates.Selected) != 1)
            {
                MessageBox.Show(
                    this,
                    CyneVel.Properties.geometryTableResources.chooseCompleteRows,
                    CyneVel.Properties.geometryTableResources.error,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return;
            }
            int index = geometryDataGridView.Rows.GetFirstRow(DataGridViewElementStates.Selected);
            if (points3D.CountSelected == 0)
            {
                MessageBox.Show(
                    this,
                    CyneVel.Properties.geometryTableResources.selectPointsToRegenerate,
                    CyneVel.Properties.geometryTableResources.error,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return;
            }
            List<int> newPointNumbers = points3D.SelectedPointNumbers;
            for (int i = 0; i < newPointNumbers.Count; i++)
            {
                if (newPointNumbers[i] < CoreObjects.Options.geometryEndingPointNumber &&
                    newPointNumbers[i] >= (index + CoreObjects.Options.geometryStartingPointNumber))
                {
                    MessageBox.Show(
                        this,
                        CyneVel.Properties.geometryTableResources.onlySelectItemsLaterInHierarchy,
                        CyneVel.Properties.geometryTableResources.error,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                    return;
                }
            }
            if (MessageBox.Show(
                this,
                CyneVel.Properties.geometryTableResources.regenerateBasedOnSelectedPoints,
                CyneVel.Properties.geometryTableResources.doYouWantToContinue,
                MessageBoxButtons.OKCancel,
                MessageBoxIcon.Question) == DialogResult.Cancel)
            {
                return;
            }
            string errorString = geometryList.UpdateGeometry(index, points3D.SelectedPointNumbers, true);
            if (errorString != "")
            {
                MessageBox.Show(
                    this,
                    errorString,
                    CyneVel.Properties.geometryTableResources.error,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return;
            }
            geometryDataGridView.Invalidate();
            BundleViewData.NeedToSave = true;
        }

        public void regenerate_Click(object sender, EventArgs e)
        {
            RegenerateSelectedGeometry();
        }

        #region plot Buttons
        public void disableButton_Click(object sender, EventArgs e)
        {
            if (geometryDataGridView.Rows.GetRowCount(DataGridViewElementStates.Selected) == 1)
            {
                int index = geometryDataGridView.Rows.GetFirstRow(DataGridViewElementStates.Selected);
                geometryList.pauseGeometry(index);
                geometryDataGridView.Invalidate();
                return;
            }
            MessageBox.Show(
                CyneVel.Properties.geometryTableResources.chooseCompleteRows,
                CyneVel.Properties.geometryTableResources.error,
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }

        public void measureAngle_Click(object sender, EventArgs e)
        {
            string error = this.BundleViewData.AddGeometryAngle();
            if (error != "")
            {
                MessageBox.Show(error,
                    CyneVel.Properties.geometryTableResources.error,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        public void planeLineCut_Click(object sender, EventArgs e)
        {
        }

        public void planePointProjection_Click(object sender, EventArgs e)
        {
            if (CheckGeometryInputs.CheckPointProjectionInputs(points3D.SelectedPointNumbers, this.points3D, this.geometryList) != "")
            {
                MessageBox.Show(
                    CyneVel.Properties.geometryTableResources.selectPlaneAndPoint,
                    CyneVel.Properties.geometryTableResources.error,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return;
            }
            this.geometryList.addProjectionPoint(this.BundleViewData.points3D.SelectedPointNumbers);
            this.BundleViewData.NeedToSave = true;
        }

        public void selectGeometryPoint_Click(object sender, EventArgs e)
        {
            if (geometryDataGridView.Rows.GetRowCount(DataGridViewElementStates.Selected) > 0)
            {
                int index = geometryDataGridView.Rows.GetFirstRow(DataGridViewElementStates.Selected);
                while (index != -1)
                {
                    points3D.Select(index + CoreObjects.Options.geometryStartingPointNumber);
                    geometryDataGridView.Rows[index].Selected = false;
                    index = geometryDataGridView.Rows.GetFirstRow(DataGridViewElementStates.Selected);
                }
                return;
            }
            MessageBox.Show(
                this,
                CyneVel.Properties.geometryTableResources.chooseCompleteRows,
                CyneVel.Properties.geometryTableResources.error,
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }

        public void showDependencies_Click(object sender, EventArgs e)
        {
            if (geometryDataGridView.Rows.GetRowCount(DataGridViewElementStates.Selected) != 1)
            {
                return;
            }
            int index = geometryDataGridView.Rows.GetFirstRow(DataGridViewElementStates.Selected);
            for (int i = index + 1; i < geometryList.Count; i++)
            {
                for (int j = 0; j < geometryList[i].selectedGeometry.Count; j++)
                {
                    if (geometryList[index].id == geometryList[i].selectedGeometry[j])
                    {
                        geometryDataGridView.Rows[i].Selected = true;
                    }
                }
            }
            geometryDataGridView.Rows[index].Selected = false;
        }

        internal void saveGeometries_Click(object sender, EventArgs e)
        {
            Type exportType = CoreObjects.Options.getPlugInClasstype("IExportClass");
            if (exportType == null)
            {
                return;
            }
            IExportClass exportGeometry = (IExportClass)Activator.CreateInstance(exportType);
            exportGeometry.exportGeometry(this.MDIParentForm.BundleViewData.Filename, this.geometryList, this.points3D, false, false);
        }
        #endregion
        private void copyButton_Click(object sender, EventArgs e)
        {
            if (geometryDataGridView.GetCellCount(DataGridViewElementStates.Selected) > 0)
            {
                try
                {
                    // Add the selection to the clipboard.
                    Clipboard.SetDataObject(geometryDataGridView.GetClipboardContent());
                }
                catch
                {
                }
            }
        }

        public void SelectLine(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            int index;
            int.TryParse(e.PropertyName, out index);
            if (points3D.Count == 0)
            {
                return;
            }
            index -= CoreObjects.Options.geometryStartingPointNumber;
            if (index < 0 || index >= geometryDataGridView.RowCount)
            {
                return;
            }
            geometryDataGridView.Rows[index].Selected = points3D[points3D.GetPointIndex(index + CoreObjects.Options.geometryStartingPointNumber)].IsSelected;
        }

        public void SelectLine(Geometry g)
        {
            int index = geometryList.IndexOf(g);
            if (index != -1)
            {
                geometryDataGridView.Rows[index].Selected = geometryList[index].IsSelected;
            }
        }

        private void createDeformation_Click(object sender, EventArgs e)
        {
            if (geometryDataGridView.Rows.GetRowCount(DataGridViewElementStates.Selected) != 1)
            {
                MessageBox.Show(
                    this,
                    CyneVel.Properties.geometryTableResources.chooseCompleteRows,
                    CyneVel.Properties.geometryTableResources.error,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return;
            }
            if (points3D.CountSelected == 0)
            {
                MessageBox.Show(
                    this,
                    CyneVel.Properties.geometryTableResources.selectPoints,
                    CyneVel.Properties.geometryTableResources.error,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return;
            }
            int index = geometryDataGridView.Rows.GetFirstRow(DataGridViewElementStates.Selected);            
            geometryList[index].CreateDeformation();
        }

        private void geometryDataGridView_SelectionChanged(object sender, EventArgs e)
        {
            for (int i = 0; i < geometryDataGridView.Rows.Count; i++)
            {
                DataGridViewRow row = geometryDataGridView.Rows[i];
                int selectedCellCount = 0;
                for (int j = 0; j < row.Cells.Count; j++)
                {
                    if (row.Cells[j].Selected)
                    {
                        selectedCellCount++;
                    }
                }
                if (selectedCellCount != 0 && selectedCellCount != row.Cells.Count)
                {
                    for (int j = 0; j < row.Cells.Count; j++)
                    {
                        row.Cells[j].Selected = false;
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(geometryTable));
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
            this.geometryDataGridView = new System.Windows.Forms.DataGridView();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.deleteGeometry_toolStripButton = new System.Windows.Forms.ToolStripButton();
            this.regenerate = new System.Windows.Forms.ToolStripButton();
            this.selectSelected = new System.Windows.Forms.ToolStripButton();
            this.selectGeometryPoint = new System.Windows.Forms.ToolStripButton();
            this.disableButton = new System.Windows.Forms.ToolStripButton();
            this.saveSTL = new System.Windows.Forms.ToolStripButton();
            this.createDeformation = new System.Windows.Forms.ToolStripButton();
            this.copyButton = new System.Windows.Forms.ToolStripButton();
            this.showDependencies = new System.Windows.Forms.ToolStripButton();
            this.toolStripContainer1.ContentPanel.SuspendLayout();
            this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
            this.toolStripContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.geometryDataGridView)).BeginInit();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripContainer1.ContentPanel
            // 
            resources.ApplyResources(this.toolStripContainer1.ContentPanel, "toolStripContainer1.ContentPanel");
            this.toolStripContainer1.ContentPanel.Controls.Add(this.geometryDataGridView);
            resources.ApplyResources(this.toolStripContainer1, "toolStripContainer1");
            this.toolStripContainer1.Name = "toolStripContainer1";
            // 
            // toolStripContainer1.TopToolStripPanel
            // 
            this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStrip1);
            // 
            // geometryDataGridView
            // 
            this.geometryDataGridView.AllowUserToAddRows = false;
            this.geometryDataGridView.AllowUserToDeleteRows = false;
            this.geometryDataGridView.AllowUserToOrderColumns = true;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.geometryDataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.geometryDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.geometryDataGridView.DefaultCellStyle = dataGridViewCellStyle2;
            resources.ApplyResources(this.geometryDataGridView, "geometryDataGridView");
            this.geometryDataGridView.Name = "geometryDataGridView";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.geometryDataGridView.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.geometryDataGridView.SelectionChanged += new System.EventHandler(this.geometryDataGridView_SelectionChanged);
            // 
            // toolStrip1
            // 
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deleteGeometry_toolStripButton,
            this.regenerate,
            this.selectSelected,
            this.selectGeometryPoint,
            this.disableButton,
            this.saveSTL,
            this.createDeformation,
            this.copyButton,
            this.showDependencies});
            this.toolStrip1.Name = "toolStrip1";
            // 
            // deleteGeometry_toolStripButton
            // 
            this.deleteGeometry_toolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.deleteGeometry_toolStripButton, "deleteGeometry_toolStripButton");
            this.deleteGeometry_toolStripButton.Name = "deleteGeometry_toolStripButton";
            this.deleteGeometry_toolStripButton.Click += new System.EventHandler(this.deleteGeometry_toolStripButton_Click);
            // 
            // regenerate
            // 
            this.regenerate.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.regenerate, "regenerate");
            this.regenerate.Name = "regenerate";
            this.regenerate.Click += new System.EventHandler(this.regenerate_Click);
            // 
            // selectSelected
            // 
            this.selectSelected.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.selectSelected, "selectSelected");
            this.selectSelected.Name = "selectSelected";
            this.selectSelected.Click += new System.EventHandler(this.selectSelected_Click);
            // 
            // selectGeometryPoint
            // 
            this.selectGeometryPoint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.selectGeometryPoint, "selectGeometryPoint");
            this.selectGeometryPoint.Name = "selectGeometryPoint";
            this.selectGeometryPoint.Click += new System.EventHandler(this.selectGeometryPoint_Click);
            // 
            // disableButton
            // 
            this.disableButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.disableButton, "disableButton");
            this.disableButton.Name = "disableButton";
            this.disableButton.Click += new System.EventHandler(this.disableButton_Click);
            // 
            // saveSTL
            // 
            this.saveSTL.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.saveSTL, "saveSTL");
            this.saveSTL.Name = "saveSTL";
            this.saveSTL.Click += new System.EventHandler(this.saveGeometries_Click);
            // 
            // createDeformation
            // 
            this.createDeformation.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.createDeformation, "createDeformation");
            this.createDeformation.Name = "createDeformation";
            this.createDeformation.Click += new System.EventHandler(this.createDeformation_Click);
            // 
            // copyButton
            // 
            this.copyButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.copyButton.Image = CyneVel.Properties.Resources.Copy;
            this.copyButton.Name = "copyButton";
            resources.ApplyResources(this.copyButton, "copyButton");
            this.copyButton.Click += new System.EventHandler(this.copyButton_Click);
            // 
            // showDependencies
            // 
            this.showDependencies.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.showDependencies, "showDependencies");
            this.showDependencies.Name = "showDependencies";
            this.showDependencies.Click += new System.EventHandler(this.showDependencies_Click);
            // 
            // geometryTable
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.toolStripContainer1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "geometryTable";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.geometryTable_FormClosing);
            this.Load += new System.EventHandler(this.geometryTable_Load);
            this.toolStripContainer1.ContentPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.PerformLayout();
            this.toolStripContainer1.ResumeLayout(false);
            this.toolStripContainer1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.geometryDataGridView)).EndInit();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
