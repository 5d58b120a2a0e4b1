/*
 * Fills the about window with a logo, fixed vendor contact lines and the running assembly's build
 * and file version, and later adds the activated features read from the parent window. The window
 * is built first; a caller must set mdiParent before it is shown, because the Loaded handler reads
 * from it.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using System.IO;
using System.Reflection;
using System.Diagnostics;

namespace CyneVel
{
    /// <summary>
    /// Interaktionslogik für AboutSelnonix.xaml
    /// </summary>
    public partial class AboutSelnonix : Window
    {
        /// <summary>
        /// Must be assigned before the window loads, since Window_Loaded reads activatedFeatures
        /// from it.
        /// </summary>
        public MDIParent mdiParent;

        public AboutSelnonix(bool show, System.Windows.Media.Imaging.BitmapImage logo)
        {
            this.InitializeComponent();
            // With no logo passed in, the bitmap bundled with the application is loaded through a
            // pack URI.
            if (logo == null)
            {
                logo = new BitmapImage();
                logo.BeginInit();
                logo.UriSource = new Uri("pack://application:,,,/about_img.bmp");
                logo.EndInit();
            }
            ImageBox.Source = logo;

            aboutBox.Text = "MelleLio GmbH & Co. KG" + Environment.NewLine +
                "Musterstrasse 1" + Environment.NewLine +
                "12345 Musterstadt" + Environment.NewLine +
                Environment.NewLine +
                "www.vendor.example" + Environment.NewLine +
                "kontakt@vendor.example" + Environment.NewLine +
                "+49 (0) 000 00 000 00 - 0" + Environment.NewLine +
                Environment.NewLine +
                "Build: " + Assembly.GetExecutingAssembly().GetName().Version + Environment.NewLine +
                "File version: " + FileVersionInfo.GetVersionInfo((Assembly.GetExecutingAssembly().Location)).FileVersion;
            // With show false the grid with the text is hidden, and only the logo stays visible.
            if (!show)
                AboutGrid.Visibility = System.Windows.Visibility.Hidden;
        }
        /// <summary>
        /// A click anywhere on the grid closes the window.
        /// </summary>
        private void Grid_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            aboutBoxRight.Text ="Selnonix Photogrammetry"+ Environment.NewLine +"Activated features:" + Environment.NewLine + 
                "Base functionality"+Environment.NewLine + mdiParent.activatedFeatures; 
        }
    }
}
