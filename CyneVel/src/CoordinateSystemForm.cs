/*
 * Hosts the WPF coordinate-system control in a Windows Forms tool window. The constructor first
 * builds the designer layout, then creates the control for BundleViewData and sets it as the child
 * of the element host, which fills the form. Disposal releases designer components before the base
 * form.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CyneVel
{
    /// <summary>
    /// Windows Forms tool window that hosts the WPF CoordSystem control through an ElementHost.
    /// </summary>
    public class CoordinateSystemForm : windowTemplateTool
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        /// <summary>
        /// The same instance serves as the host's child and as the source of the ESC button wired
        /// below.
        /// </summary>
        private CoordSystem coordSystem1;

        public CoordinateSystemForm(MDIParent _mdiParent)
            : base(_mdiParent)
        {
            InitializeComponent();
            // This must come after InitializeComponent, because elementHost1 is created there.
            this.coordSystem1 = new CoordSystem(BundleViewData);
            this.elementHost1.Child = this.coordSystem1;
            // The hosted control has no close logic of its own, so its ESC button closes this
            // form.
            this.coordSystem1.ESC.Click += (s, e) => Close();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows-Formular-Designercode

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CoordinateSystemForm));
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.SuspendLayout();
            // 
            // elementHost1
            // 
            this.elementHost1.AutoSize = true;
            this.elementHost1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.elementHost1.Location = new System.Drawing.Point(0, 0);
            this.elementHost1.Margin = new System.Windows.Forms.Padding(2);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(328, 539);
            this.elementHost1.TabIndex = 0;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = null;
            // 
            // CoordinateSystemForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(328, 539);
            this.Controls.Add(this.elementHost1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(1000, 1000);
            this.MinimizeBox = false;
            this.Name = "CoordinateSystemForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Koordinatensystem";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
