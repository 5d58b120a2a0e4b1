/*
 * Shows the license text from an RTF resource. Agree stores LicenseAgree in the user settings and
 * saves them; Exit closes the window without changing the setting.
 */
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace CyneVel
{
    /// <summary>
    /// Interaction logic for LicenseWindow.xaml
    /// </summary>
    public partial class LicenseWindow : Window
    {
        public bool agree = false;
        public LicenseWindow()
        {
            InitializeComponent();

            // The resource string is turned into UTF-8 bytes and loaded as RTF at the current
            // selection.
            MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(CyneVel.Properties.Resources.Lizenzbedingungen_Viewer));
            this.rtfBox.Selection.Load(stream, DataFormats.Rtf);
            this.rtfBox.Selection.ApplyPropertyValue(Block.MarginProperty, new Thickness(0));
        }

        private void Agree_Click(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.LicenseAgree = true;
            // Save writes the setting to storage, so the flag persists after the application
            // exits.
            Properties.Settings.Default.Save();
            this.Close();
        }

        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
