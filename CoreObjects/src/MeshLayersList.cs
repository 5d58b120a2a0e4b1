/*
 * Keeps the list of mesh layers in step with the 3D scene. Adding a layer draws it into Canvas3D,
 * and removing or clearing takes its visual out. Save-needed signals from each layer are forwarded
 * through one collection event, and Canvas3D must be set before Add draws a valid layer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media.Media3D;
using System.Windows;

namespace CoreObjects
{
    public class MeshLayersList : ObservableCollection<STLMesh>
    {

        public ModelVisual3D Canvas3D;

        public event NeedToSaveHandler NeedToSaveChanged;
        

        protected void OnNeedToSaveChanged(bool needToSave)
        {
            if (NeedToSaveChanged != null) { NeedToSaveChanged(needToSave); }
        }

        /// <summary>
        /// Hides the base method with new, so only calls typed as MeshLayersList reach the drawing
        /// and event code.
        /// </summary>
        public new void Add(STLMesh m)
        {
            base.Add(m);
            m.NeedToSaveChanged += OnNeedToSaveChanged;
            Draw3D.DrawSTL(m, "stl", Canvas3D);
            OnNeedToSaveChanged(true);
        }

        /// <summary>
        /// Takes every layer's visual off the canvas before emptying the list, and raises no
        /// save-needed signal.
        /// </summary>
        public new void Clear()
        {
            for(int i = 0; i < this.Count; i++)
            {
                var x = this[i].getModelVisual3DLabeled();
                if (x != null)
                    if (Canvas3D.Children.IndexOf(x) != -1)
                        Canvas3D.Children.Remove(x);
            }
            base.Clear();
        }

        public new void Remove(STLMesh item)
        {
            var x = item.getModelVisual3DLabeled();
            if (x != null)
                if (Canvas3D.Children.IndexOf(x) != -1)
                    Canvas3D.Children.Remove(x);
            base.Remove(item);
            OnNeedToSaveChanged(true);
        }
    }
}
