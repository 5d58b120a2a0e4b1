/*
 * Wraps a 3D model whose front and back materials follow selection and visibility, optionally tied
 * to an STLMesh. Property changes on the mesh drive the wrapper: a Visible change is copied into
 * Visible, and both that and a UserBrush change run Deselect to repaint. Select paints the
 * selection material and marks the mesh selected, while Deselect picks the mesh's user or default
 * brush, or light grey.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Controls;
using System.ComponentModel;


namespace CoreObjects
{
    public class ModelSelectable3D : ModelVisual3D, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        public string type = "";
        public int number = 0;

        STLMesh _stlmesh = null;
        public STLMesh stlmesh
        {
            get { return _stlmesh; }
            // Unsubscribing from the previous mesh first stops its later changes from repainting
            // this model; setting the same mesh again changes nothing.
            set
            {
                if (_stlmesh != value)
                {
                    if (_stlmesh != null) 
                        _stlmesh.PropertyChanged -= STLMeshPropertyChanged;
                    _stlmesh = value;
                    if (_stlmesh != null) 
                        _stlmesh.PropertyChanged += STLMeshPropertyChanged;
                }
            }
        }

        private void STLMeshPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Visible":
                    visible = stlmesh.Visible;
                    // Deselect repaints with the unselected material even if the model was
                    // selected.
                    Deselect(); //makes sure to take on correct material (whether visible or not)
                    break;
                case "UserBrush":
                    Deselect(); //Makes sure to take on updated material
                    break;
                default:
                    break;
            }
        }

        bool visible = true;
        public bool Visible
        {
            get { return visible; }
            // Setting this alone does not repaint; Select or Deselect must run afterwards.
            set { visible = value; }
        }

        Material standardMaterial = new DiffuseMaterial(Brushes.LightGray);

        public void Select()
        {
            if (stlmesh != null)
                stlmesh.Selected = true;

            if (Content is GeometryModel3D)
            {
                GeometryModel3D model = Content as GeometryModel3D;

                // Both faces get the same material so the model looks alike from either side; with
                // no material, an invisible model draws nothing.
                if (Visible)
                {
                    model.Material = Options.selectedMaterial;
                    model.BackMaterial = Options.selectedMaterial;
                }
                else
                {
                    model.Material = null;
                    model.BackMaterial = null;
                }
            }
        }

        public void Deselect()
        {

            if (Content is GeometryModel3D)
            {
                GeometryModel3D model = Content as GeometryModel3D;

                if (Visible)
                {

                    Material unselectedMaterial = null;

                    // The mesh's colours count only when a UserBrush is set: then
                    // UserSelectedColor chooses between UserBrush and defaultBrush, and without it
                    // the light-grey standardMaterial is used even if defaultBrush is set.
                    if (stlmesh?.UserBrush != null)
                    {
                        // If UserColor is left unset, use the record's assigned defaultBrush
                        unselectedMaterial = stlmesh.UserSelectedColor ? new DiffuseMaterial(stlmesh.UserBrush) : new DiffuseMaterial(stlmesh.defaultBrush);
                    }

                    if (unselectedMaterial == null)
                        unselectedMaterial = standardMaterial;

                    model.Material = unselectedMaterial;
                    model.BackMaterial = unselectedMaterial;
                }
                else
                {
                    model.Material = null;
                    model.BackMaterial = null;
                }
            }
        }
    }
}
