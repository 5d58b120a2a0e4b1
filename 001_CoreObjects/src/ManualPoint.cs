// SKELETON
using System;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using SharedDataStructures;

namespace CoreObjects
{
    public class ManualPoint
    {
        public ManualPointMaster Master;
        public bool HasBeenMoved { get; set; }
        public double Row;
        public double Column;
        public double CanvHeight;
        public double CanvWidth;
        public Thumb Thumb;
        public TextBlock NumberTextBlock;
        public void Move(double x, double y, bool imagePixels) { throw new NotImplementedException(); }
        public void SizeChange(double canvasHeight, double canvasWidth) { throw new NotImplementedException(); }
        public ManualPointSerialize getSerialize() { throw new NotImplementedException(); }
    }
}
