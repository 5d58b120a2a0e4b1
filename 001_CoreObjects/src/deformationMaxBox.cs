// SKELETON
using System;
using System.Windows.Controls;
using System.Windows.Media;

namespace CoreObjects
{
    public class deformationMaxBox : Border
    {
        public delegate void minimiseClickEvent();
        public event minimiseClickEvent OnMinimiseClick;
        public delegate void boxMoveEvent(double dx, double dy);
        public event boxMoveEvent OnBoxMove;
        public deformationMaxBox(int pointNr, double dx, double dy, double dz, Brush brush, bool hideLength) { throw new NotImplementedException(); }
        public void Update(int pointNr, double dx, double dy, double dz, Brush brush) { throw new NotImplementedException(); }
        public void Update(Brush brush) { throw new NotImplementedException(); }
        public void BringToFront() { throw new NotImplementedException(); }
    }
}
