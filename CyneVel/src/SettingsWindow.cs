/*
 * Builds, in code, a WPF dialog that edits the bundle plug-in's recognition and calibration
 * settings. The constructor reads each value from the IBundleProvider into check boxes, number
 * text boxes, a slider and a combo box. The controls are kept in fields so that OK_Click can read
 * them. OK_Click first parses the three number boxes, and only if all of them parse does it write
 * every value back to the same provider and close the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SharedDataStructures;

namespace CyneVel
{
    /// <summary>
    /// The processing settings of the bundle plug-in: shows its current values and writes them
    /// back on OK.
    /// </summary>
    public class SettingsWindow : Window
    {
        /// <summary>
        /// This is the same provider the controls were filled from, and OK_Click writes back to it.
        /// </summary>
        private readonly IBundleProvider bundle;
        private readonly CheckBox ring, moon;
        /// <summary>
        /// These are free-text boxes, so invalid text can stay in them until OK parses it.
        /// </summary>
        private readonly TextBox ellipse, maxCut, minObservations;
        private readonly Slider sensitivity;
        private readonly ComboBox calibration;

        /// <summary>
        /// Builds the controls from the plug-in's current settings; show it with ShowDialog.
        /// </summary>
        public SettingsWindow(IBundleProvider bundle)
        {
            this.bundle = bundle;
            Title = Properties.SettingsWindow.Title;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            StackPanel panel = new StackPanel { Margin = new Thickness(8), MinWidth = 280 };

            // OK compares IsChecked with true, so a null check state is written back as false.
            ring = new CheckBox { Content = Properties.SettingsWindow.check_DetectRingCodedTarget, IsChecked = bundle.RingCodedRecognition, Margin = new Thickness(2) };
            moon = new CheckBox { Content = Properties.SettingsWindow.check_DetectStandardCodedTarget, IsChecked = bundle.MoonCodedRecognition, Margin = new Thickness(2) };
            panel.Children.Add(ring);
            panel.Children.Add(moon);
            // ToString and the later double.TryParse both use the current culture, so a value such
            // as 0.5 shown as "0,5" under a German culture parses back unchanged.
            ellipse = AddBox(panel, Properties.SettingsWindow.lab_EllipseResiduum, bundle.EllipseQuality.ToString());
            maxCut = AddBox(panel, Properties.SettingsWindow.lab_MaxCutDistance, bundle.MaxCut.ToString());
            minObservations = AddBox(panel, Properties.SettingsWindow.lab_MinOberservations, bundle.MinObservations.ToString());

            // The range is 0..1, widened to hold the plug-in's value, so OK never clips it.
            sensitivity = new Slider { Minimum = Math.Min(0, bundle.Sensitivity), Maximum = Math.Max(1, bundle.Sensitivity), Value = bundle.Sensitivity, VerticalAlignment = VerticalAlignment.Center };
            // The DockPanel gives the remaining width to its last child, so the slider is added
            // last and stretches between the two labels.
            DockPanel sensitivityRow = new DockPanel();
            Label faster = new Label { Content = Properties.SettingsWindow.lab_Faster };
            Label moreSensitive = new Label { Content = Properties.SettingsWindow.lab_MoreSensitive };
            DockPanel.SetDock(faster, Dock.Left);
            DockPanel.SetDock(moreSensitive, Dock.Right);
            sensitivityRow.Children.Add(faster);
            sensitivityRow.Children.Add(moreSensitive);
            sensitivityRow.Children.Add(sensitivity);
            panel.Children.Add(sensitivityRow);

            // Item order follows CalibrationType (Basic, Standard, Advanced, Stabilized); items the
            // licence does not allow stay disabled.
            panel.Children.Add(new Label { Content = Properties.SettingsWindow.lab_PreferredCalibration });
            calibration = new ComboBox { Margin = new Thickness(2) };
            calibration.Items.Add(new ComboBoxItem { Content = Properties.SettingsWindow.combo_Basic, IsEnabled = bundle.IsAvailableBasicCalibration });
            calibration.Items.Add(new ComboBoxItem { Content = Properties.SettingsWindow.combo_Robust, IsEnabled = bundle.IsAvailableStandardCalibration });
            calibration.Items.Add(new ComboBoxItem { Content = Properties.SettingsWindow.combo_ImprovedPrecision, IsEnabled = bundle.IsAvailableAdvancedCalibration });
            calibration.Items.Add(new ComboBoxItem { Content = Properties.SettingsWindow.combo_MaxPrecision, IsEnabled = bundle.IsAvailableEnhancedCalibration });
            // The selected index equals the enum's integer value. A TargetCalibration above
            // Stabilized selects nothing (-1), and OK then leaves the provider's value as it is.
            calibration.SelectedIndex = bundle.TargetCalibration <= CalibrationType.Stabilized ? (int)bundle.TargetCalibration : -1;
            panel.Children.Add(calibration);

            // IsDefault makes Enter trigger OK. The window has no cancel button, so closing it any
            // other way writes nothing.
            Button ok = new Button { Content = Properties.SettingsWindow.but_OK, IsDefault = true, MinWidth = 80, Margin = new Thickness(2, 8, 2, 2), HorizontalAlignment = HorizontalAlignment.Right };
            ok.Click += OK_Click;
            panel.Children.Add(ok);
            Content = panel;
        }

        /// <summary>
        /// Adds a label and then its box below it, and returns the box so the caller can keep it in
        /// a field.
        /// </summary>
        private static TextBox AddBox(StackPanel panel, string label, string value)
        {
            TextBox box = new TextBox { Text = value, Margin = new Thickness(2) };
            panel.Children.Add(new Label { Content = label });
            panel.Children.Add(box);
            return box;
        }

        /// <summary>
        /// Writes all values to the plug-in and closes; a number box that does not parse gets the
        /// focus instead and nothing is written.
        /// </summary>
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // The boxes are checked in order: ellipse, maxCut, then minObservations. Only the
            // first box that fails gets the focus. Because all writes come after these checks, the
            // provider is never left half-updated.
            if (!double.TryParse(ellipse.Text, out double ellipseQuality))
            {
                ellipse.Focus();
                return;
            }
            if (!double.TryParse(maxCut.Text, out double maxCutDistance))
            {
                maxCut.Focus();
                return;
            }
            // This box needs a whole number, so "2.5" fails here.
            if (!int.TryParse(minObservations.Text, out int observations))
            {
                minObservations.Focus();
                return;
            }
            // From here on, every value is assigned in a single pass, because all parsing has
            // already succeeded.
            bundle.RingCodedRecognition = ring.IsChecked == true;
            bundle.MoonCodedRecognition = moon.IsChecked == true;
            bundle.EllipseQuality = ellipseQuality;
            bundle.MaxCut = maxCutDistance;
            bundle.MinObservations = observations;
            bundle.Sensitivity = sensitivity.Value;
            if (calibration.SelectedIndex >= 0)
                bundle.TargetCalibration = (CalibrationType)calibration.SelectedIndex;
            Close();
        }
    }
}
