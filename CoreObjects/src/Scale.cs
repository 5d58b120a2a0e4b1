/*
 * A Scale is a serializable reference distance between two points, found by id in a Points3DList,
 * with an optional Length body and label drawn between them. Its deviation compares the live
 * distance with the reference. ScaleList holds the scales and adds or removes each body in
 * Canvas3D and each label in Canvas2D as scales come and go. Point ids that no longer resolve
 * leave a scale without a body or keep its body where it was.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using SharedDataStructures;
using System.ComponentModel;
using MIConvexHull;

namespace CoreObjects
{
    public class Scale : ScaleSerialize
    {
        private Length _length;


        public double ScaleValue
        {
            get { return base.Scale; }
            set { base.Scale = value; }
        }

        Points3DList points;

        /// <summary>
        /// The body is only built when the point list already has a 3D canvas; otherwise the scale
        /// stays bodiless.
        /// </summary>
        public Scale(int p1, int p2, double scalevalue,bool ischeck,Points3DList _points)
        {
            points = _points;
            Point1 = p1;
            Point2 = p2;
            ScaleValue = scalevalue;
            IsCheck = ischeck;
            if (points.Canvas3D != null)
            {
                Mesh();
            }
        }

        private void Mesh()
        {
            // Point1 and Point2 are ids, resolved by GetPointIndex, which gives -1 when absent.
            var i1 = points.GetPointIndex(Point1);
            if (i1 == -1) return;
            var i2 = points.GetPointIndex(Point2);
            if (i2 == -1) return;
            _length = new Length(points[i1].Point, points[i2].Point, 10, Brushes.Orange,false);
        }

        /// <summary>
        /// Measured distance minus the reference, rounded to 3 decimals: points 10.1234 apart
        /// against 10 give 0.123, and a shorter span gives a negative value. A missing point gives
        /// double.MaxValue, and no point list gives 0.
        /// </summary>
        public double deviation
        {
            get
            {
                if (points == null)
                    return 0;
                if (points.GetPointIndex(Point1) == -1 || points.GetPointIndex(Point2) == -1)
                    return double.MaxValue;
                Points3D p1 = points[points.GetPointIndex(Point1)];
                Points3D p2 = points[points.GetPointIndex(Point2)];
                Vector3D x = Point3D.Subtract(p1.Point, p2.Point);
                return Math.Round(x.Length - ScaleValue, 3);
            }
        }


        public Cylinder3D getLengthBody()
        {
            if (_length == null) return null;
            return _length.lengthBody;
        }

        public TextBlock getLengthLabel() => _length?.lengthLabel;

        public void UpdatePosition()
        {
            // A scale whose point left the list keeps its body where it was.
            if (_length == null || points.GetPointIndex(Point1) == -1 || points.GetPointIndex(Point2) == -1) return;
            _length.Reorient(points[points.GetPointIndex(Point1)].Point, points[points.GetPointIndex(Point2)].Point);
        }

        public Length getLength() => _length;

        /// <summary>
        /// Copies the four values into a fresh base object, so later edits to the scale do not
        /// reach the result.
        /// </summary>
        public ScaleSerialize getSerialize()
        {
            ScaleSerialize sers = new ScaleSerialize();
            sers.Point1 = Point1;
            sers.Point2 = Point2;
            sers.Scale = ScaleValue;
            sers.IsCheck = IsCheck;
            return sers;
        }
    }



    public class ScaleList : BindingList<Scale>
    {
        public System.Windows.Media.Media3D.ModelVisual3D Canvas3D;
        public System.Windows.Controls.Canvas Canvas2D;

        public void UpdatePosition()
        {
            foreach (Scale scale in this)
            {
                scale.UpdatePosition();
            }
        }

        /// <summary>
        /// Always adds to the list; the visuals are attached only when both canvases are set and
        /// the scale has a body, and the label only alongside the body.
        /// </summary>
        public new void Add(Scale s)
        {
            base.Add(s);
            if (Canvas2D == null || Canvas3D == null)
                return;
            var body = s.getLengthBody();
            if (body != null)
            {
                Canvas3D.Children.Add(body);
                var label = s.getLengthLabel();
                if (label != null)
                {
                    Canvas2D.Children.Add(label);
                    label.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Matches the pair in stored order only, so (2,1) does not remove (1,2), and removes just
        /// the first match.
        /// </summary>
        public void Remove(int Point1, int Point2)
        {
            for (int i = 0; i < this.Count; i++)
            {
                Scale scale = this[i];
                if (scale.Point1 == Point1 && scale.Point2 == Point2)
                {
                    RemoveAt(i);
                    return;
                }
            }
        }    

        public new void RemoveAt(int row)
        {
            // Rows past the end are ignored.
            if (row >= this.Count)
                return;
            var scale = this[row];
            deleteFromCanvas(scale);
            base.RemoveAt(row);
        }

        public new void Clear()
        {
            foreach(var scale in this)
            {
                deleteFromCanvas(scale);
            }
            base.Clear();
        }

        private void deleteFromCanvas(Scale s)
        {
            // Labels are only looked for when a body exists, matching how Add attached them.
            if (s.getLengthBody() != null)
            {
                if (Canvas3D != null && Canvas3D.Children.IndexOf(s.getLengthBody()) != -1)
                    Canvas3D.Children.Remove(s.getLengthBody());
                if (Canvas2D != null && Canvas2D.Children.IndexOf(s.getLengthLabel()) != -1)
                    Canvas2D.Children.Remove(s.getLengthLabel());
            }
        }

        /// <summary>
        /// Scales whose IsCheck is false.
        /// </summary>
        public int CountNormative => this.Count(sc => sc.IsCheck == false);


        public List<ScaleSerialize> ReturnListSerialize()
        {
            // Casts the stored Scale objects rather than copying them through getSerialize, so
            // later edits show through.
            return this.Cast<ScaleSerialize>().ToList();
        }

        public List<int> ReturnScalePoints()
        {
            // Distinct ids in first-seen order: scales (1,2) and (2,3) give [1,2,3].
            List<int> scalepoints = new List<int>();
            foreach (Scale scale in this)
            {
                if (!scalepoints.Contains(scale.Point1))
                    scalepoints.Add(scale.Point1);
                if (!scalepoints.Contains(scale.Point2))
                    scalepoints.Add(scale.Point2);
            }
            return scalepoints;
        }
    }

}
