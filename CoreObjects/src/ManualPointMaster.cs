using System.ComponentModel;
using System.Windows.Media;

namespace CoreObjects
{
    /// <summary>
    /// One manual point: its 3D point number and colour, shared by its markers in all images.
    /// </summary>
    public class ManualPointMaster : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Number of its 3D point, from Options.manualPointsStartingNumber on.
        /// </summary>
        public int Nr { get; set; }

        public Brush BackgroundBrush { get; set; }

        private int cntHasBeenMoved;
        /// <summary>
        /// How many of its markers the user has moved.
        /// </summary>
        public int CntHasBeenMoved
        {
            get { return cntHasBeenMoved; }
            set
            {
                cntHasBeenMoved = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("CntHasBeenMoved"));
            }
        }

        public ManualPointMaster(int nr, Brush backgroundBrush)
        {
            Nr = nr;
            BackgroundBrush = backgroundBrush;
        }

        public override string ToString()
        {
            return Nr.ToString();
        }
    }
}
