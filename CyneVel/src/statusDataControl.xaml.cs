/*
 * Displays a BundleView by making it the control's DataContext, so bindings in the accompanying
 * XAML read their values from it.
 */
using System.Windows;
using System.Windows.Controls;
using CoreObjects;

namespace CyneVel
{
    /// <summary>
    /// Interaction logic for statustable.xaml 
    /// </summary>
    public partial class statusDataControl : UserControl
    {
        public statusDataControl(BundleView _bundleViewData)
        {
            InitializeComponent();

            DataContext = _bundleViewData;
        }
    }
}
