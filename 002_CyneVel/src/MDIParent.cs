using System;
using System.Windows.Forms;

namespace CyneVel
{
    /// <summary>
    /// The main window: an MDI container with the menu bar that starts every job.
    /// </summary>
    public class MDIParent : Form
    {
        /// <summary>
        /// One line for each feature that a loaded plug-in reports available.
        /// </summary>
        public string activatedFeatures = "";

        private MenuStrip menuStrip;
        private FlangeDialog flangeDialog;

        public MDIParent()
        {
            IsMdiContainer = true;
            Text = "CyneVel";
            Icon = Properties.Resources.QuabeBex;
            WindowState = FormWindowState.Maximized;

            menuStrip = new MenuStrip();
            ToolStripMenuItem file = AddMenu("&File");
            AddItem(file, "E&xit", (s, e) => Close());
            ToolStripMenuItem tools = AddMenu("&Tools");
            AddItem(tools, "&Flange dialog", FlangeDialog_Click);
            ToolStripMenuItem help = AddMenu("&Help");
            AddItem(help, "&About", About_Click);
            AddItem(help, "Send &error report", (s, e) => new ErrorWindow().ShowDialog());
            MainMenuStrip = menuStrip;
            Controls.Add(menuStrip);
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
    }
}
