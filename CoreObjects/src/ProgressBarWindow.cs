/*
 * A window 300 wide, centred on the screen, whose height follows its only content: a 20 high
 * progress bar that runs from 0 to 100.
 */
using System.Windows;
using System.Windows.Controls;

namespace CoreObjects
{
    /// <summary>
    /// A small window with a progress bar.
    /// </summary>
    public class ProgressBarWindow : Window
    {
        public ProgressBarWindow()
        {
            Title = "Progress";
            Width = 300;
            SizeToContent = SizeToContent.Height;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Content = new ProgressBar { Height = 20, Margin = new Thickness(10), Minimum = 0, Maximum = 100 };
        }
    }
}
