/*
 * A progress window that hides instead of closing, so the same instance can be shown again. Its
 * optional checkbox mirrors the provider's WaitForImages flag.
 */
using System.Windows;
using SharedDataStructures;
using CyneVel.Properties;
using System.Windows.Controls;
namespace CyneVel
{
    /// <summary>
    /// Interaction logic for ProgressBar.xaml
    /// </summary>
    public partial class ProgressBar : Window
    {
        private IBundleProvider WaitForImagesReference;
        public ProgressBar(IBundleProvider ba, bool showWaitCheckBox)
        {
            InitializeComponent();
            WaitForImagesReference = ba;

            // The checkbox is hidden when the provider does not support waiting or the caller asks
            // not to show it. Either way, it is still set from the provider.
            if (!ba.IsAvailableWaitForImages || !showWaitCheckBox)
            {
                WaitCheckBox.Visibility = Visibility.Collapsed;
            }
                

            WaitCheckBox.IsChecked = ba.WaitForImages;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling the close and hiding keeps the window object usable.
            e.Cancel = true;
            this.Hide();
        }

        private void ToggleButton_OnChecked(object sender, RoutedEventArgs e)
        {
            if (this.WaitForImagesReference != null)
            {
                // Writes the checkbox state back to the provider.
                this.WaitForImagesReference.WaitForImages = WaitCheckBox.IsChecked.Value;
            }
        }
    }
}
