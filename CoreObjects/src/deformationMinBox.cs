/*
 * A 14 by 14 white box with a black border and a centred "+". A left click raises OnMaximiseClick
 * so that a subscriber can show the large box.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace CoreObjects
{
    /// <summary>
    /// Small "+" box of a deformation label; a click asks for the large box.
    /// </summary>
    public class deformationMinBox : Border
    {
        public delegate void maximiseClickEvent();
        public event maximiseClickEvent OnMaximiseClick;

        public deformationMinBox()
        {
            Width = 14;
            Height = 14;
            Background = Brushes.White;
            BorderBrush = Brushes.Black;
            BorderThickness = new Thickness(1);
            Cursor = Cursors.Hand;
            Child = new TextBlock { Text = "+", FontSize = 11, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
            MouseLeftButtonDown += (sender, e) =>
            {
                // Marking the click as handled stops it from reaching the elements under the box,
                // and the conditional call does nothing while no handler is attached.
                e.Handled = true;
                OnMaximiseClick?.Invoke();
            };
        }
    }
}
