using System.Drawing;
using System.Windows.Forms;

namespace CyneVel
{
    /// <summary>
    /// Asks for the export file of the 2D view and the caption written above the exported image.
    /// </summary>
    public class TwoDControlPrintDialog : Form
    {
        private static string lastFilename = "";

        /// <summary>
        /// The export file; a new dialog starts with the one chosen last ("" at first).
        /// </summary>
        public string filename = lastFilename;

        /// <summary>
        /// Caption options: today's date, the project name and a free text.
        /// </summary>
        public bool date;
        public bool project;
        public string text = "";

        private readonly TextBox fileBox = new TextBox { Left = 90, Top = 12, Width = 260 };

        public TwoDControlPrintDialog()
        {
            Text = "Export image";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(400, 160);

            Button browse = new Button { Text = "...", Left = 356, Top = 11, Width = 32 };
            browse.Click += (s, e) =>
            {
                using (SaveFileDialog d = new SaveFileDialog { Filter = "Bitmap (*.bmp)|*.bmp", FileName = fileBox.Text, OverwritePrompt = false })
                {
                    if (d.ShowDialog(this) == DialogResult.OK)
                        fileBox.Text = d.FileName;
                }
            };
            CheckBox dateBox = new CheckBox { Text = "Date", Left = 90, Top = 44, AutoSize = true };
            CheckBox projectBox = new CheckBox { Text = "Project name", Left = 180, Top = 44, AutoSize = true };
            TextBox captionBox = new TextBox { Left = 90, Top = 74, Width = 298 };
            Button ok = new Button { Text = "OK", Left = 232, Top = 120, DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Cancel", Left = 313, Top = 120, DialogResult = DialogResult.Cancel };
            ok.Click += (s, e) =>
            {
                filename = lastFilename = fileBox.Text.Trim();
                date = dateBox.Checked;
                project = projectBox.Checked;
                text = captionBox.Text;
            };
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.AddRange(new Control[]
            {
                new Label { Text = "File:", Left = 12, Top = 15, AutoSize = true }, fileBox, browse,
                new Label { Text = "Caption:", Left = 12, Top = 45, AutoSize = true }, dateBox, projectBox,
                new Label { Text = "Text:", Left = 12, Top = 77, AutoSize = true }, captionBox, ok, cancel
            });
        }

        /// <summary>
        /// Shows the file name the caller may have set after construction.
        /// </summary>
        protected override void OnLoad(System.EventArgs e)
        {
            fileBox.Text = filename;
            base.OnLoad(e);
        }
    }
}
