// SKELETON
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media.Media3D;

namespace CoreObjects
{
    public class ImagesList : ObservableCollection<Image>
    {
        public ManualPointMasterCollection ManualPointsList = new ManualPointMasterCollection();

        public void AddManualPoint(double row, double column, double canvasWidth, double canvasHeight) { throw new NotImplementedException(); }
        public void ComputeManualPoints() { throw new NotImplementedException(); }
        public static bool ReprojectPoint(Matrix3D m, double[] camera, Point3D p, out double row, out double col) { throw new NotImplementedException(); }
        public void RefreshCameras(Points3DList list, Points3D point) { throw new NotImplementedException(); }
        public void UpdateCameraColor(Points3DList list) { throw new NotImplementedException(); }
    }
}
