/*
 * Holds the ordered list of fitted shapes and keeps it in step with the 3D canvas drawings and
 * with one derived point per shape in points3D, numbered Options.geometryStartingPointNumber plus
 * the shape's index (angles get none). A shape can use other shapes as inputs through the ids in
 * selectedGeometry, and update code looks those inputs up only at lower indices, so recomputation
 * walks forward: updateGeometry recomputes one shape, then each later valid shape that names it.
 * Deleting renumbers later derived points, and pausing or failing a shape cascades to its unlocked
 * dependents. LoadGeometries and UpdateAllGeometries add points without refresh and refresh once
 * at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using System.Windows.Controls;
using SharedDataStructures;
using System.ComponentModel;
using CoreObjects;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;

namespace CoreObjects
{
    public class GeometryList : BindingList<Geometry>
    {
        /// <summary>
        /// Drawing removals in this class are skipped when Canvas3D is null.
        /// </summary>
        public ModelVisual3D Canvas3D ;  //The Canvas3D in which the geometry should be drawn
        public Points3DList points3D;
       
        public event EventHandler InvalidateDeformation;
         /// <summary>
         /// Raises the event with a null check, so with no subscriber the call does nothing.
         /// </summary>
         public void OnInvalidateGeometryDeformation()
         {
              if (InvalidateDeformation != null) InvalidateDeformation(this, new EventArgs());
         }

        
         public event EventHandler CreateGeometryDeformation;
         public void OnCreateGeometryDeformation()
         {
             if (CreateGeometryDeformation != null) CreateGeometryDeformation(this, new EventArgs());
         }

        public event SelectionChangedGeometryHandler SelectionChanged;
        public void OnSelectionChanged(Geometry g) 
        {
            if (SelectionChanged != null) SelectionChanged (g);
        }

        /// <summary>
        /// Walks the indices from last to first, so in an ascending list, removing a later shape
        /// leaves earlier indices pointing at the right shapes; e.g. deleting [1, 4] removes 4
        /// first, then 1.
        /// </summary>
        public bool deleteGeometry(List<int> selectedIndices)
        {
            for (int i = selectedIndices.Count-1; i >=0; i--)
            {
                int index = selectedIndices[i];
                // The drawing handle is read before RemoveAt takes the shape out of the list.
                ModelVisual3D mv = this[index].graphicsHandle;
              
                if (index < this.Count)
                {
                    // Deletion stops with false if this shape or any later one lists this shape's
                    // id as an input; shapes already removed in this call stay removed.
                    for (int x = index; x < this.Count; x++)
                    {
                        if (!this[x].selectedGeometry.Contains(this[index].id)) continue;
                        else return false;
                    }
                }
            
                this.RemoveAt(index);
                // Each later shape moves down one index, so its derived point is renumbered to
                // match: with start S, point S+x+1 becomes S+x.
                points3D.Remove(Options.geometryStartingPointNumber + index);
                for (int x = index; x < this.Count; x++)
                {
                    int tmp = points3D.GetPointIndex(Options.geometryStartingPointNumber + x + 1);
                    if (tmp != -1)
                    {
                        points3D[tmp].Number = Options.geometryStartingPointNumber + x;
                        points3D[tmp].ball.Number = Options.geometryStartingPointNumber + x;
                    }
                }
                // Numbers were changed in place, so the lookup table is reset before the next
                // deletion reads it.
                points3D.resetHashTable();
                deleteGraphics(mv);
            }
          
            return true;
        }

        private void deleteGraphics(ModelVisual3D graphicsHandle)
        {
            if (Canvas3D != null) Canvas3D.Children.Remove(graphicsHandle);
        }

        /// <summary>
        /// Marks the shape invalid and removes its drawing and derived point. It then recurses into
        /// each later, unlocked shape that names it as input, so a chain of dependents is paused in
        /// one call.
        /// </summary>
        public void pauseGeometry(int row)
        {
            deleteGraphics(this[row].graphicsHandle);
            this[row].valid = false;
            points3D.Remove(Options.geometryStartingPointNumber + row);

            if (row < this.Count)
            {
                for (int x = row + 1; x < this.Count; x++)
                {
                    if (this[x].selectedGeometry.Contains(this[row].id) && this[x].IsUnlocked())
                    {
                        pauseGeometry(x);
                        points3D.Remove(Options.geometryStartingPointNumber + row);
                    }
                }
            }
        }

      
        /// <summary>
        /// Recreates derived points for every valid shape with a single refresh. It then recomputes
        /// shapes in list order, so inputs at lower indices are done first, and returns the
        /// nonempty messages joined by line breaks.
        /// </summary>
        public string UpdateAllGeometries()
        {
            for (int i = 0; i < this.Count; i++)
            {
                if( this[i].valid) points3D.CreatePointForGeometryWithoutRefresh(this[i]);
            }
            points3D.RefreshPointsList();

            string message = "";
            for (int i = 0; i < this.Count; i++)
            {
                string ret = updateGeometry(i);
                message += (ret == "" ? ret : ret + "\n");
            }
             return message;
        }

        /// <summary>
        /// Inputs are the shape's own selected points plus the derived point number of each earlier
        /// shape whose id is in selectedGeometry; e.g. a dependency at index 2 adds S+2.
        /// </summary>
        public string updateGeometry(int index)
        {
            string message = "";
            List<int> ptList = new List<int>(this[index].selected);
            foreach (int t in this[index].selectedGeometry)
            {
                for(int i = 0 ; i < index; i++)
                {
                    if ( this[i].id == t)
                    {
                        ptList.Add(Options.geometryStartingPointNumber + i);
                    }
                }
            }
            message = updateGeometry(index, ptList, false);
           return message;
        }

        /// <summary>
        /// Refuses locked shapes with a license message; the private overload repeats this check
        /// after checking the input.
        /// </summary>
        public string UpdateGeometry(int index, List<int> ptList, bool regenerate)
        {
            if(this[index].IsUnlocked() ) return updateGeometry(index, ptList, regenerate);
            else return Properties.geometryResources.GeometryType + this[index].InterfaceType + Properties.geometryResources.LicenseNotAvailable;
        }
        private string updateGeometry(int index, List<int> ptList, bool regenerate)
        {
            // An index past the end gives an empty message, not an error.
            if (index >= this.Count) return "";
            Geometry g = this[index];

            // Without regenerate, a paused shape stays paused; regenerate lets an invalid shape be
            // computed again.
            if (!regenerate &&  this[index].valid == false)  return "";
            string ret = g.CheckInput(ptList);
            if (ret != "") return ret;

            if(!g.IsUnlocked())
            {
                return Properties.geometryResources.GeometryType + this[index].InterfaceType + Properties.geometryResources.LicenseNotAvailable;
            }
            // Every input number must exist in points3D; otherwise the shape and its dependents
            // are paused.
            if (ptList.Intersect(points3D.Select(x => x.Number)).Count() != ptList.Count)
            {
                pauseGeometry(index);
                return Properties.geometryResources.PointMissing;
            }
            // valid is cleared and the old drawing removed before Calc, so the shape counts as
            // invalid unless the calculation sets valid again.
            g.valid = false;
            deleteGraphics(g.graphicsHandle);

            List<INumberedPoint> ptl = points3D.Where(x => ptList.Contains(x.Number)).Cast<INumberedPoint>().ToList();

            g.Calc(ptl);
            if (!g.valid)
            {
                pauseGeometry(index);
                return Properties.geometryResources.GeometryInvalid;
            }

            // Angles get no derived point; other shapes have theirs created from the new result.
            if( g.typeCode != GeometryTypes.Angle) points3D.CreatePointForGeometry(this[index]);
            g.RecalcDeviation();

            if (index >= this.Count) return "";
            string errMsg = "" ;
            //update from geometry to all geometries depending on the current geometry
            for (int i = index + 1; i < this.Count; i++)
            {
                // Only valid shapes that name this one directly are handled here; their own
                // dependents are reached through the recursive UpdateGeometry call, which also
                // applies the license check.
                ptList = new List<int>(this[i].selected);
                if (!this[i].valid) continue;
                if (!this[i].selectedGeometry.Contains(this[index].id)) continue;
                foreach (int t in this[i].selectedGeometry)
                {
                    for (int b = 0; b < i; b++)
                    {
                        if (this[b].id == t) ptList.Add(Options.geometryStartingPointNumber + b);
                    }
                }
                // The first dependent's failure is the one reported.
                string dependentMsg = UpdateGeometry(i, ptList, false);
                if (errMsg == "") errMsg = dependentMsg;
            } 
            return errMsg;
        }

        public void UpdateGeometryLabels()
        {
            // Each shape's derived point has the number ReturnPointNumber gives it; angles have none.
            for (int i = 0; i < this.Count; i++)
            {
                Points3D p = points3D.GetByPointNumber(Options.geometryStartingPointNumber + i);
                if (p != null) p.Label = this[i].Name;
            }
        }

        /// <summary>
        /// Hides BindingList.Add, so the derived point is made only when the call goes through a
        /// GeometryList reference; a paused shape or an angle is added without one.
        /// </summary>
        public new void Add(Geometry g)
        {
            base.Add(g);
            if(g.valid&& g.typeCode != GeometryTypes.Angle) points3D.CreatePointForGeometry(g);
        }

        public void addDistance(List<int> pointList)
        {           
            distance d = new distance(pointList, Canvas3D, points3D, this);
            Add(d);
        }

        public void addPlane(List<int> pointList)
        {
            plane p = new plane(pointList, Canvas3D, points3D, this);
            Add(p);
        }

        public void addSphere(List<int> pointList)
        {
            sphere s = new sphere(pointList, Canvas3D, points3D, this);
            Add(s);
        }

        /// <summary>
        /// A cylinder whose fit did not converge is not added, and its message is returned instead;
        /// an empty string means it was added.
        /// </summary>
        public string addCylinder(List<int> pointList)
        {
            Cylinder c = new Cylinder(pointList, Canvas3D, points3D, this);
            if( !c.Valid) return  Properties.geometryResources.CylinderNotConverged;
            Add(c);
            return "";

        }

        public void addCircle(List<int> pointList)
        {
            Circle c = new Circle(pointList, Canvas3D, points3D, this);
            Add(c);
        }


        public void addProjectionPoint(List<int> pointList)
        {
            pointPlaneProjection p = new pointPlaneProjection(pointList, Canvas3D, points3D, this);
            Add(p);
        }

        public void addAngle(List<int> pointList)
        {
            Angle p = new Angle(pointList, Canvas3D, points3D, this);
            Add(p);
        }
        
        public void addCutPlane(List<int> pointList)
        {
            CutPlane p = new CutPlane(pointList, Canvas3D, points3D, this);
            Add(p);
        }


        /// <summary>
        /// Gives each base point the full homogeneous transform, while Vector3D.Multiply leaves out
        /// the translation, so normals are only rotated and scaled; each drawing is then removed
        /// and repainted.
        /// </summary>
        public void Update(Matrix3D HomogenousMatrix)
        {
            foreach (Geometry g in this)
            {
                g.BasePoint = Point3D.Multiply(g.BasePoint, HomogenousMatrix);
                g.Normal = Vector3D.Multiply(g.Normal, HomogenousMatrix);

                if (Canvas3D != null) Canvas3D.Children.Remove(g.graphicsHandle);
                g.Repaint();
            }

        }

        /// <summary>
        /// Unknown type codes are skipped; base.Add avoids the per-item point refresh that Add
        /// would do, and one RefreshPointsList call covers the whole batch.
        /// </summary>
        public void LoadGeometries(List<GeometrySerialize> geoList)
        {
            Geometry g;
            foreach (GeometrySerialize t in geoList)
            {
                g = null;
                switch (t.type)
                {
                    case GeometryTypes.Sphere:
                        g = new sphere(t, Canvas3D, points3D, this);
                        break;
                    case GeometryTypes.Plane:
                        g = new plane(t, Canvas3D, points3D, this);
                        break;
                    case GeometryTypes.Circle:
                        g = new Circle(t, Canvas3D, points3D, this);
                        break;
                    case GeometryTypes.Distance:
                        g = new distance(t, Canvas3D, points3D, this);
                        break;
                    case GeometryTypes.Cylinder:
                        g = new Cylinder(t, Canvas3D, points3D, this);
                        break;
                    case GeometryTypes.PointPlaneProjection:
                        g = new pointPlaneProjection(t, Canvas3D, points3D, this);
                        break;
                    case GeometryTypes.Angle:
                        g = new Angle(t, Canvas3D, points3D, this);
                        break;
                    // Both cut codes build a CutPlane, whose typeCode comes from how many planes
                    // it selected.
                    case GeometryTypes.Cut2Planes:
                        g = new CutPlane(t, Canvas3D, points3D, this);
                        break;
                    case GeometryTypes.Cut3Planes:
                        g = new CutPlane(t, Canvas3D, points3D, this);
                        break;
                }
                if (g == null) continue;
                base.Add(g);
                if (g.valid && g.typeCode != GeometryTypes.Angle) points3D.CreatePointForGeometryWithoutRefresh(g);
            }

            points3D.RefreshPointsList();
        }

        /// <summary>
        /// Removes the drawings still on the canvas, then empties the list; points3D is not changed
        /// here.
        /// </summary>
        public new void Clear()
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (Canvas3D != null && Canvas3D.Children.IndexOf(this[i].graphicsHandle) != -1) Canvas3D.Children.Remove(this[i].graphicsHandle);
            }
            base.Clear();
        }

        public void SetName(string name, int index)
        {
            this[index].Name = name;
        }

    }

}
