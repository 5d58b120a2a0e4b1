using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using CoreObjects;
using CyneVel.Properties;
using SharedDataStructures;

namespace CyneVel
{
    /// <summary>
    /// The main window: an MDI container with the menu bar that starts every job. It loads the
    /// plug-ins, holds the open project and the 3D view, and wires the views to the project.
    /// </summary>
    public class MDIParent : Form
    {
        /// <summary>
        /// The open project.
        /// </summary>
        public BundleView BundleViewData;

        /// <summary>
        /// One line for each feature that a loaded plug-in reports available.
        /// </summary>
        public string activatedFeatures = "";

        private MenuStrip menuStrip;
        private FlangeDialog flangeDialog;
        private ThreeDControl threeDControl;
        private Form threeDForm;

        public MDIParent()
        {
            IsMdiContainer = true;
            Text = "CyneVel";
            Icon = Properties.Resources.QuabeBex;
            WindowState = FormWindowState.Maximized;

            LoadPlugIns();
            BundleViewData = new BundleView();
            BundleViewData.InitialPath = Settings.Default.LastProjectPath;

            menuStrip = new MenuStrip();
            ToolStripMenuItem file = AddMenu("&File");
            AddItem(file, "&Open...", Open_Click);
            AddItem(file, "&Save", Save_Click);
            AddItem(file, "Save &as...", SaveAs_Click);
            AddItem(file, "E&xit", (s, e) => Close());
            ToolStripMenuItem view = AddMenu("&View");
            AddItem(view, "&3D view", (s, e) => ShowChild(threeDForm));
            ToolStripMenuItem tools = AddMenu("&Tools");
            AddItem(tools, "&Flange dialog", FlangeDialog_Click);
            ToolStripMenuItem help = AddMenu("&Help");
            AddItem(help, "&About", About_Click);
            AddItem(help, "Send &error report", (s, e) => new ErrorWindow().ShowDialog());
            MainMenuStrip = menuStrip;
            Controls.Add(menuStrip);

            threeDControl = new ThreeDControl(this);
            BundleViewData.SetCanvases(threeDControl.visualModel, threeDControl.viewPort2D);
            threeDForm = HostChild(threeDControl, "3D");
            BundleViewData.deformationList.ShowDeformationControls += threeDControl.TurnOnCompareControls;
            BundleViewData.deformationList.InvalidateDeformation += threeDControl.TurnOffCompareControls;
            BundleViewData.geometryList.CreateGeometryDeformation += threeDControl.TurnOnCompareControls;
            BundleViewData.geometryList.InvalidateDeformation += threeDControl.TurnOffCompareControls;

            FormClosing += MDIParent_FormClosing;
            Shown += (s, e) => ShowChild(threeDForm);
        }

        /// <summary>
        /// Finds the plug-ins in the Plugins folder beside the program and lists the features
        /// they report available.
        /// </summary>
        private void LoadPlugIns()
        {
            string folder = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "Plugins");
            CoreObjects.Options.plugInClasses = PluginLoader<IPlugin>.LoadPlugins(folder) ?? new List<Type>();
            CoreObjects.Options.generalPlugInClasses = CoreObjects.Options.plugInClasses;
            foreach (Type t in CoreObjects.Options.plugInClasses)
            {
                object plugIn = Activator.CreateInstance(t);
                foreach (PropertyInfo p in t.GetProperties().Where(p => p.Name.StartsWith("IsAvailable")))
                {
                    object value = p.GetValue(plugIn, null);
                    if (value is bool && (bool)value || value is int && (int)value > 0)
                        activatedFeatures += t.Name + " " + p.Name.Substring("IsAvailable".Length) + (value is int ? " " + value : "") + Environment.NewLine;
                }
            }
        }

        private ToolStripMenuItem AddMenu(string text)
        {
            ToolStripMenuItem menu = new ToolStripMenuItem(text);
            menuStrip.Items.Add(menu);
            return menu;
        }

        private static ToolStripMenuItem AddItem(ToolStripMenuItem menu, string text, EventHandler click)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text, null, click);
            menu.DropDownItems.Add(item);
            return item;
        }

        /// <summary>
        /// An MDI child window hosting a WPF control; closing it only hides it.
        /// </summary>
        private Form HostChild(System.Windows.UIElement control, string title)
        {
            Form child = new Form { Text = title, MdiParent = this, Icon = Icon, Width = 700, Height = 500 };
            child.Controls.Add(new ElementHost { Dock = DockStyle.Fill, Child = control });
            child.FormClosing += (s, e) =>
            {
                if (e.CloseReason == CloseReason.UserClosing)
                {
                    e.Cancel = true;
                    child.Hide();
                }
            };
            return child;
        }

        private static void ShowChild(Form child)
        {
            child.Show();
            child.Activate();
        }

        /// <summary>
        /// Shows a newly opened or changed project in the views.
        /// </summary>
        private void ProjectChanged()
        {
            threeDControl.DrawCameras();
            threeDControl.ResetThreeD(this, EventArgs.Empty);
            Text = "CyneVel - " + BundleViewData.Filename;
        }

        #region File

        private void Open_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog { Filter = "Project (*.quabebex2;*.csv)|*.quabebex2;*.csv" };
            if (Directory.Exists(Settings.Default.LastProjectPath))
                dialog.InitialDirectory = Settings.Default.LastProjectPath;
            if (dialog.ShowDialog(this) != DialogResult.OK || !AskToSave())
                return;
            string message = BundleViewData.Open(dialog.FileName);
            Settings.Default.LastProjectPath = BundleViewData.InitialPath;
            Settings.Default.Save();
            ProjectChanged();
            if (message != "")
                MessageBox.Show(this, message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        private void Save_Click(object sender, EventArgs e)
        {
            if (BundleViewData.Filename == "" || Path.GetExtension(BundleViewData.Filename).ToLower() != ".quabebex2")
                SaveAs_Click(sender, e);
            else
                Save(BundleViewData.Filename);
        }

        private void SaveAs_Click(object sender, EventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog { Filter = "Project (*.quabebex2)|*.quabebex2" };
            if (Directory.Exists(BundleViewData.InitialPath))
                dialog.InitialDirectory = BundleViewData.InitialPath;
            if (dialog.ShowDialog(this) == DialogResult.OK)
                Save(dialog.FileName);
        }

        private bool Save(string filename)
        {
            try
            {
                BundleViewData.Save(filename);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            Settings.Default.LastProjectPath = BundleViewData.InitialPath;
            Settings.Default.Save();
            Text = "CyneVel - " + filename;
            return true;
        }

        /// <summary>
        /// Asks to save unsaved changes; false when the user cancels.
        /// </summary>
        private bool AskToSave()
        {
            if (!BundleViewData.NeedToSave)
                return true;
            DialogResult answer = MessageBox.Show(this, "Save the changes of the project?", Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            if (answer == DialogResult.Cancel)
                return false;
            if (answer == DialogResult.Yes)
            {
                Save_Click(this, EventArgs.Empty);
                return !BundleViewData.NeedToSave;
            }
            return true;
        }

        private void MDIParent_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!AskToSave())
                e.Cancel = true;
        }

        #endregion

        #region Tools and Help

        private void About_Click(object sender, EventArgs e)
        {
            AboutSelnonix about = new AboutSelnonix(true, null);
            about.mdiParent = this;
            about.ShowDialog();
        }

        private void FlangeDialog_Click(object sender, EventArgs e)
        {
            // The dialog hides itself on OK, so the one instance keeps its slider values.
            if (flangeDialog == null)
                flangeDialog = new FlangeDialog();
            flangeDialog.Show();
            flangeDialog.Activate();
        }

        #endregion

        public geometryTable GeometryWindow;
        public void refreshImageMenuItems() { }
    }
}
