/*
 * Holds a 3D point whose position lives in the translation part of a pose matrix, along with an
 * error value, flags, a timestamp and an optional 2D observation for each camera. The camera count
 * given to the constructor sets the observation array's length. DeepCopyTo fills an existing
 * target in place and reuses its observation objects where they exist, so one target can take
 * repeated copies.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Windows.Media.Media3D;

namespace SharedDataStructures
{
    public class PointThreeD : INotifyPropertyChanged,IDeepCopyTo<PointThreeD>
    {
        private int numberOfCameras;

        public Matrix3D Pose;

        public double Error;

        public bool Used;

        public long time;

        public Point2D[] observationIndexImage;

        public bool Evaluate = true;
        public PointThreeD()
        {
        }
        public PointThreeD(double x, double y, double z, int _numberOfCameras)
        {
            // Pose is a field, not a property, so these assignments change the stored matrix
            // itself rather than a copy.
            Pose.OffsetX = x;
            Pose.OffsetY = y;
            Pose.OffsetZ = z;
            numberOfCameras = _numberOfCameras;
            // Each slot starts null, and a null slot means that camera has no observation.
            observationIndexImage = new Point2D[numberOfCameras];
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string info)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(info));
        }

        public Point3D Pt
        {
            get
            {
                // Returns a new value each time, so changing the result does not move the point.
                return new Point3D(Pose.OffsetX, Pose.OffsetY, Pose.OffsetZ);
            }
        }

        public Vector3D ChangeVector3D { get; set; }

        public int Number { get; set; }

        public void DeepCopyTo(PointThreeD clonedPointThreeD)
        {
            clonedPointThreeD.Pose = this.Pose;
            clonedPointThreeD.Error = this.Error;
            clonedPointThreeD.Number = this.Number;

            // A point made by the parameterless constructor has no observations, and neither
            // does its copy.
            if (this.observationIndexImage == null)
                clonedPointThreeD.observationIndexImage = null;
            else
            {
                if (clonedPointThreeD.observationIndexImage == null)
                {
                    clonedPointThreeD.observationIndexImage = new Point2D[numberOfCameras];
                }
                // A target sized for another camera count gets a new array. For example, copying
                // three observations into a two-slot target replaces that array with three empty
                // slots and drops its old entries.
                if (clonedPointThreeD.observationIndexImage.Length != this.observationIndexImage.Length)
                {
                    clonedPointThreeD.observationIndexImage = new Point2D[observationIndexImage.Count()]; // to ensure the same number of cameras
                }
                for (int i = 0; i < observationIndexImage.Count(); i++)
                {
                    if (this.observationIndexImage[i] == null)
                    {
                        clonedPointThreeD.observationIndexImage[i] = null;
                    }
                    else
                    {
                        // Existing target entries are overwritten in place instead of replaced.
                        if (clonedPointThreeD.observationIndexImage[i] == null)
                        {
                            clonedPointThreeD.observationIndexImage[i] = new Point2D();
                        }
                        this.observationIndexImage[i].DeepCopyTo(clonedPointThreeD.observationIndexImage[i]);
                    }
                }
            }

            clonedPointThreeD.Used = this.Used;
            clonedPointThreeD.time = this.time;
        }
    }
}
