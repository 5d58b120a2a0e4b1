using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Forms;
using System.Windows.Media.Animation;
using CyneVel.Properties;
using CoreObjects;

namespace CyneVel
{
    /// <summary>
    /// The int passed to these handlers is assistantSelection.SelectedIndex, which is -1 when no
    /// item is selected.
    /// </summary>
    public delegate void MDIParentOkEventHandler(int assitant);
    public delegate void MDIParentProcessEventHandler(int assitant, bool waitForImages);
    public delegate void MDIParentSelectEODEventHandler();
    public delegate void MDIParentCancelEventHandler();
    public delegate void MDIParentShowSettingsEventHandler();
    public delegate void MDIParentSelectPathEventHandler(string _pathValue);
    




    /// <summary>
    /// Interaction logic for newProjectControl.xaml
    /// </summary>
    public partial class newProjectControl : Window
    {


        /// <summary>
        /// Used only as the save dialog's starting folder, and only when that directory exists.
        /// </summary>
        private string initialPath;

        public event MDIParentOkEventHandler OkEvent;
        protected virtual void OnOkEvent()
        {
            if (OkEvent != null)
                OkEvent(assistantSelection.SelectedIndex);
        }

        public event MDIParentProcessEventHandler ProcessEvent;
        protected virtual void OnProcessEvent()
        {
            // IsChecked is read through Value, so the checkbox has to stay two-state; a null state
            // would throw here.
            if (ProcessEvent != null)
                ProcessEvent(assistantSelection.SelectedIndex, WaitForImages.IsChecked.Value);
        }

        public event MDIParentSelectEODEventHandler EODEvent;
        protected virtual void OnEODEvent()
        {
            if (EODEvent != null)
                EODEvent();
        }

        public event MDIParentCancelEventHandler CancelEvent;
        protected virtual void OnCanelEvent()
        {
            if (CancelEvent != null)
                CancelEvent();
        }

        public event MDIParentShowSettingsEventHandler ShowSettingsEvent;
        protected virtual void OnShowSettingsEvent()
        {
            if (ShowSettingsEvent != null)
                ShowSettingsEvent();
        }
        public event MDIParentSelectPathEventHandler SelectPathEvent;
        protected virtual void OnSelectPathEvent()
        {
            if (SelectPathEvent != null)
                SelectPathEvent(filePath.Text);
        }

        /// <summary>
        /// Starts with only the assistant choice and the path button usable; start points,
        /// processing and OK wait for a file path.
        /// </summary>
        public newProjectControl(string _initalPath, bool _showWaitforImages)
        {
            InitializeComponent();
            // The checkbox is collapsed in the XAML, so it appears only when the caller asks for
            // it.
            if (_showWaitforImages)
                WaitForImages.Visibility = Visibility.Visible;

            startingPointsButton.IsEnabled = false;
            ok.IsEnabled = false;
            ok.Visibility = Visibility.Hidden;
            process.IsEnabled = false;
            assistantSelection.IsEnabled = true;

            // Grey marks the steps that still need a file path; newButton_Click turns them to
            // (228, 255, 96).
            SolidColorBrush brush = new SolidColorBrush();
            brush.Color = Color.FromRgb(200, 200, 200);
            two.Background = brush;
            four.Background = brush;

            // Start points from the last session show at once, but processing stays disabled until
            // a path is chosen.
            startPointData.Text = CyneVel.Properties.Settings.Default.lastStartPoints;

            assistantSelection.IsEnabled = true;

            assistantSelection.SelectedIndex = CyneVel.Properties.Settings.Default.lastAssistant;

            initialPath = _initalPath;
        }

        /// <summary>
        /// Handles the Click event of the newButton control.
        /// 
        /// Opens "Save new project as...".
        /// Sets the file path.
        /// Enables "Groundmarks selection" if filepath!="" enables ok and green the GUI elements
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        public void newButton_Click(object sender, RoutedEventArgs e)
        {
            // Create SaveFileDialog 
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Title = CyneVel.Properties.newProjectControlResources.setSavePath;
            // The desktop is the fallback when initialPath is missing or is not an existing
            // directory.
            sfd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

            if (Directory.Exists(initialPath))
                sfd.InitialDirectory = initialPath;

            // Set filter for file extension
            sfd.Filter = CyneVel.Properties.newProjectControlResources.quabebexFileType;


            // Display SaveFileDialog by calling ShowDialog method 
            System.Windows.Forms.DialogResult result = sfd.ShowDialog();
            // Get the selected file name and display in a TextBox 
            if (result == System.Windows.Forms.DialogResult.OK && sfd.FileName != "")
            {

                filePath.Text = sfd.FileName;

                startingPointsButton.IsEnabled = true;
                // Both a path and start points are needed; start points may already be filled in
                // from the settings.
                process.IsEnabled = (filePath.Text != "" && filePath.Text != null
                                   && startPointData.Text != "" && startPointData.Text != null);

                SolidColorBrush brush = new SolidColorBrush();
                brush.Color = Color.FromRgb(228, 255, 96);
                two.Background = brush;
                four.Background = brush;

                // Focus moves to the next useful step: the lower panel, or Process once both
                // fields are filled.
                four.Focus();
                if (!startPointData.Text.Equals("") && !filePath.Text.Equals(""))
                    process.Focus();

                // OK becomes available with a path alone, without start points.
                enableOkButton();

                // Raised last, so subscribers see the updated path text and controls.
                OnSelectPathEvent();
            }

        }
        /// <summary>
        /// Handles the Click event of the startingPoints control.
        /// 
        /// Sets the starting points.
        /// Enables Process if startpoints and filepath!="".
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void startingPoints_Click(object sender, RoutedEventArgs e)
        {


            // The handler runs before the text is re-read from lastStartPoints, so it has to store
            // its selection there before returning.
            OnEODEvent();

            startPointData.Text = CyneVel.Properties.Settings.Default.lastStartPoints;

            process.IsEnabled = (
                filePath.Text != "" && filePath.Text != null
                && startPointData.Text != "" && startPointData.Text != null);

            four.Focus();
            if (!startPointData.Text.Equals("") && !filePath.Text.Equals(""))
                process.Focus();
        }
        /// <summary>
        /// Handles the Click event of the process control.
        /// 
        /// Starts processing (the Groundmarks or Terrestrial Adapting (determine), depending which assistant is selected)
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void process_Click(object sender, RoutedEventArgs e)
        {
            OnProcessEvent();
        }


        /// <summary>
        /// Enables the ok button.
        /// </summary>
        public void enableOkButton()
        {
            ok.IsEnabled = true;
            ok.Visibility = Visibility.Visible;
        }

        private void cancel_Click(object sender, RoutedEventArgs e)
        {
            // Subscribers are told before the window closes.
            OnCanelEvent();
            Close();
        }

        private void ok_Click(object sender, RoutedEventArgs e)
        {
            // The assistant choice is remembered only on OK, not on Cancel or Process.
            CyneVel.Properties.Settings.Default.lastAssistant = assistantSelection.SelectedIndex;
            CyneVel.Properties.Settings.Default.Save();

            // This handler does not close the window.
            OnOkEvent();
        }

        private void settingsButton_Click(object sender, RoutedEventArgs e)
        {
            OnShowSettingsEvent();
        }



    }
}
