/*
 * A WPF window with a click handler that hides the window instead of closing it.
 */
#region Using Directives

using System.Windows;
using System.Windows.Controls;

#endregion

namespace CyneVel
{
    public partial class FlangeDialog : Window
    {
        public FlangeDialog()
        {
            InitializeComponent();
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            // Hiding, unlike Close, leaves this instance able to be shown again later.
            this.Hide();
        }
    }
}
