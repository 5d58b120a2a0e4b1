/*
 * Shows the shared mesh layer collection in a data grid bound through a BindingSource, so check
 * box and transparency edits write straight into each STLMesh. The grid resets on every collection
 * change, and transparency text outside 0..255 is refused. The colour column has no data property:
 * formatting paints each button in the layer's brush colour, and clicking it opens a colour dialog
 * that replaces the user brush. Remove deletes the selected layers from the collection.
 */
using System.Linq;
using System.Windows.Forms;
using System.Windows.Media;
using CoreObjects;

namespace CyneVel
{
    /// <summary>
    /// Tool window listing the project's mesh layers: visibility, colour, transparency, flips and
    /// removal. Closing it only hides it.
    /// </summary>
    public class meshLayersWindow : windowTemplateTool
    {
        private readonly DataGridView grid;
        /// <summary>
        /// Kept as fields so the event handlers can match a cell's column index against these
        /// columns.
        /// </summary>
        private readonly DataGridViewButtonColumn colourColumn;
        private readonly DataGridViewTextBoxColumn transparentColumn;

        public meshLayersWindow(MDIParent p) : base(p)
        {
            Text = "Mesh layers";
            Width = 640;
            Height = 300;
            grid = new DataGridView
            {
                Dock = DockStyle.Fill,
                AutoGenerateColumns = false,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells
            };
            colourColumn = new DataGridViewButtonColumn { HeaderText = "Colour", FlatStyle = FlatStyle.Flat };
            transparentColumn = new DataGridViewTextBoxColumn { DataPropertyName = "Transparent", HeaderText = "Transparency (0-255)" };
            grid.Columns.AddRange(
                new DataGridViewTextBoxColumn { DataPropertyName = "LayerName", HeaderText = "Layer", ReadOnly = true },
                new DataGridViewCheckBoxColumn { DataPropertyName = "Visible", HeaderText = "Visible" },
                colourColumn,
                transparentColumn,
                new DataGridViewCheckBoxColumn { DataPropertyName = "FlipX", HeaderText = "Flip X" },
                new DataGridViewCheckBoxColumn { DataPropertyName = "FlipY", HeaderText = "Flip Y" },
                new DataGridViewCheckBoxColumn { DataPropertyName = "FlipZ", HeaderText = "Flip Z" },
                new DataGridViewTextBoxColumn { DataPropertyName = "FacesCount", HeaderText = "Faces", ReadOnly = true });

            // The list raises no list-change events of its own for Windows Forms, so the grid is
            // reset whenever the collection changes.
            BindingSource source = new BindingSource { DataSource = BundleViewData.MeshLayers };
            // Passing false tells the grid that only the items changed, not the property list, so
            // the columns stay as they are.
            BundleViewData.MeshLayers.CollectionChanged += (s, e) => source.ResetBindings(false);
            grid.DataSource = source;

            // Check boxes take effect at once instead of when the cell is left.
            grid.CurrentCellDirtyStateChanged += (s, e) =>
            {
                // Only check box cells commit here, so text cells such as transparency are still
                // validated when the cell is left.
                if (grid.CurrentCell is DataGridViewCheckBoxCell)
                    grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            };
            // Transparency is 255 minus the colour's alpha, so only 0..255 is accepted.
            grid.CellValidating += (s, e) =>
            {
                // Cancelling keeps the user in the cell until the text parses. For example, "300",
                // "-1" and "abc" are refused, while "128" is accepted.
                if (e.ColumnIndex == transparentColumn.Index
                    && !(int.TryParse(e.FormattedValue.ToString(), out int t) && t >= 0 && t <= 255))
                    e.Cancel = true;
            };
            grid.CellFormatting += Grid_CellFormatting;
            grid.CellContentClick += Grid_CellContentClick;

            Button remove = new Button { Text = "Remove", Dock = DockStyle.Bottom };
            remove.Click += (s, e) =>
            {
                // The selected meshes are copied into a list first, because each removal resets
                // the grid and would change SelectedRows while it is being enumerated.
                foreach (STLMesh m in grid.SelectedRows.Cast<DataGridViewRow>().Select(r => (STLMesh)r.DataBoundItem).ToList())
                    BundleViewData.MeshLayers.Remove(m);
            };
            Controls.Add(grid);
            Controls.Add(remove);

            FormClosing += (s, e) =>
            {
                // Other close reasons, such as the parent form closing, let the window close
                // normally.
                if (e.CloseReason == CloseReason.UserClosing)
                {
                    e.Cancel = true;
                    Hide();
                }
            };
        }

        /// <summary>
        /// The colour button shows the colour the 3D view draws the layer in.
        /// </summary>
        private void Grid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // RowIndex is -1 for the header row, which has no bound mesh.
            if (e.ColumnIndex != colourColumn.Index || e.RowIndex < 0)
                return;
            STLMesh mesh = (STLMesh)grid.Rows[e.RowIndex].DataBoundItem;
            // Brushes that are not solid keep the default cell colours. Alpha is dropped, so a
            // partly transparent layer still shows its colour opaque.
            if ((mesh.UserSelectedColor ? mesh.UserBrush : mesh.defaultBrush) is SolidColorBrush brush)
                e.CellStyle.BackColor = e.CellStyle.SelectionBackColor = System.Drawing.Color.FromArgb(brush.Color.R, brush.Color.G, brush.Color.B);
        }

        /// <summary>
        /// The colour button picks the layer's colour; the alpha (transparency) and opacity of the
        /// old brush are kept.
        /// </summary>
        private void Grid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex != colourColumn.Index || e.RowIndex < 0)
                return;
            STLMesh mesh = (STLMesh)grid.Rows[e.RowIndex].DataBoundItem;
            // Without a solid user brush, light grey is the starting colour, with alpha 255 and
            // opacity 1.
            SolidColorBrush old = mesh.UserBrush as SolidColorBrush ?? new SolidColorBrush(Colors.LightGray);
            using (ColorDialog dialog = new ColorDialog { Color = System.Drawing.Color.FromArgb(old.Color.R, old.Color.G, old.Color.B) })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                // For example, old alpha 128 with pure red picked gives A=128, R=255, G=0, B=0, so
                // the transparency value of 127 is kept.
                mesh.UserBrush = new SolidColorBrush(Color.FromArgb(old.Color.A, dialog.Color.R, dialog.Color.G, dialog.Color.B)) { Opacity = old.Opacity };
                mesh.UserSelectedColor = true;
                // Repaints the row so CellFormatting reads the new brush colour.
                grid.InvalidateRow(e.RowIndex);
            }
        }
    }
}
