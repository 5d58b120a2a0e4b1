/*
 * Bundles the display state for one ManualPointMaster: a WPF Line that starts out null, two 2D
 * vectors, a calculated flag, and a label that shows the point's number in the point's own brush.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Globalization;
using System.Windows.Shapes;

namespace CoreObjects
{
    public class EpipolareLine
    {
        public Line printedLine = null;
        public bool isCalculated = false;

        private ManualPointMaster masterPoint;
        public System.Windows.Vector ManualPointProjection2D;
        public ManualPointMaster MasterPoint
        {
            get { return masterPoint; }
        }
        
        public System.Windows.Vector CenterProjection2D;
        public TextBlock NumberTextBlock = new TextBlock();

        public EpipolareLine(ManualPointMaster _masterPoint)
        {
            this.masterPoint = _masterPoint;
            NumberTextBlock.Background = Brushes.Transparent;
            NumberTextBlock.Padding = new Thickness(2, 1, 2, 1);
            
            // Nr is formatted once here with the invariant culture, so the label does not follow
            // later changes to Nr.
            NumberTextBlock.Text = masterPoint.Nr.ToString(CultureInfo.InvariantCulture);
            NumberTextBlock.Foreground = masterPoint.BackgroundBrush;
        }
    }
}
