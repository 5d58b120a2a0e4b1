/*
 * Loads one mesh layer from a file or a face list and turns it into a WPF GeometryModel3D. The
 * geometry uses either one flat brush or, for coloured faces, a generated texture holding each
 * face's vertex colours. The face list is kept beside the geometry, so mirroring along an axis
 * rewrites both. Flip flags, visibility and brushes are saved into a MeshSerialize and replayed on
 * load. A null face list marks a mesh that failed to load, which valid(), getModelVisual3DLabeled
 * and flip check; property setters raise PropertyChanged and NeedToSaveChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media.Media3D;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows;
using System.IO;
using SharedDataStructures;

namespace CoreObjects
{
    public class STLMesh : INotifyPropertyChanged
    {
        /// <summary>
        /// True when the colour comes from the user brush rather than from per-face colours; the
        /// constructors set it to the opposite of the colored flag.
        /// </summary>
        private bool _userSelectedColor = false;

        /// <summary>
        /// The loaded faces; null until Init runs and after any load failure, which is what valid()
        /// tests.
        /// </summary>
        private List<IFace> _stlData = null;

        /// <summary>
        /// Wrapper visual created by the first getModelVisual3DLabeled(type) call and reused
        /// afterwards.
        /// </summary>
        ModelSelectable3D model = null;

        /// <summary>
        /// Holds the geometry and materials built by Init; readonly, yet the constructors' catch
        /// blocks may still set it to null.
        /// </summary>
        private readonly GeometryModel3D _model = new GeometryModel3D();

        private bool _doubleSided;

        private string _filename;

        public enum Filetype { stl, obj, ply};
        public Filetype Type;

        private bool _visible = true;
        private bool _selected = false;
        private Brush _userBrush = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
        private Brush _defaultBrush = null;

        /// <summary>
        /// Inverse of the user colour's alpha, 0 to 255: 0 is opaque.
        /// </summary>
        private int _transparent = 0;

        private bool _flipX = false;
        private bool _flipY = false;
        private bool _flipZ = false;

        /// <summary>
        /// Each position and normal factor negates one axis, so flipping X maps position (x,y,z)
        /// to (-x,y,z) and normal (a,b,c) to (-a,b,c). Mirroring reverses every triangle's winding,
        /// so flip swaps two indices of each triangle back.
        /// </summary>
        private Point3D[] flipPoint = new Point3D[] 
        { new Point3D(-1, 1, 1), new Point3D(1, -1, 1), new Point3D(1, 1, -1)};

        /// <summary>
        /// Indexed by (int)axis like flipPoint; flip applies it to the geometry's normals.
        /// </summary>
        private Vector3D[] flipVector = new Vector3D[] 
        { new Vector3D(-1, 1, 1), new Vector3D(1, -1, 1), new Vector3D(1, 1, -1)};

        private enum axis { X,Y,Z};

        private ProgressBarWindow _progress = new ProgressBarWindow();

        #region Constructors

        /// <summary>
        /// Any exception during loading leaves the mesh invalid and hidden instead of propagating.
        /// STL goes through LoaderSTL and OBJ through LoaderOBJ. Only PLY can report colours, and a coloured file
        /// clears UserSelectedColor.
        /// </summary>
        public STLMesh(string filename, Filetype type, Brush userBrush, bool doubleSided)
        {
            _filename = filename;
            LayerName = Path.GetFileName(filename);
            Type = type;
            try
            {
                List<IFace> _faces = null;
                bool colored = false;
                if (type == Filetype.stl)
                    _faces = LoaderSTL.load(filename, false);
                else if (type == Filetype.obj)
                    _faces = LoaderOBJ.load(filename);
                else if (type == Filetype.ply)
                    _faces = LoaderPLY.load(filename, out colored);
                // Only the PLY loader sets colored, so STL and OBJ layers always count as
                // user-coloured.
                _userSelectedColor = !colored;

                // A null face list skips Init, leaving the mesh invalid but still visible.
                if (_faces != null)
                    Init(_faces, colored, userBrush, doubleSided);
            }
            catch (Exception)
            {
                _stlData = null;
                _visible = false;
                _model = null;
            }
        }

        /// <summary>
        /// Wraps faces already in memory, so _filename stays null. On failure the mesh is invalid
        /// and Model is null, while Visible keeps its default.
        /// </summary>
        public STLMesh(List<IFace> faces, bool colored, Brush userBrush, bool doubleSided)
        {
            try
            {
                Init(faces, colored, userBrush, doubleSided);
                _userSelectedColor = !colored;
            }
            catch (Exception)
            {
                _stlData = null;
                _model = null;
            }
        }

        /// <summary>
        /// Rebuilds a saved layer by reloading its file through the first constructor, then
        /// reapplies the stored state.
        /// </summary>
        public STLMesh(MeshSerialize m) : this(m.Filename, (Filetype)m.Type, new SolidColorBrush(m.UserColor), m.DoubleSided)
        {
            // Replaces the default brush that Init copied from the user colour.
            _defaultBrush = new SolidColorBrush(m.DefaultColor);
            Visible = m.Visible;
            // A set flag goes through the property so the freshly loaded geometry is mirrored; a
            // clear flag only needs the field, since the file loads unflipped.
            if (m.FlipX) FlipX = m.FlipX; else _flipX = m.FlipX;
            if (m.FlipY) FlipY = m.FlipY; else _flipY = m.FlipY;
            if (m.FlipZ) FlipZ = m.FlipZ; else _flipZ = m.FlipZ;
            // The saved alpha carries the transparency: alpha 200 gives 55. The field is set
            // directly, so the brush is not rebuilt.
            _transparent = 255 - m.UserColor.A;
        }

        /// <summary>
        /// Backs clone(). The face list and geometry object are passed over by reference, the brush
        /// is cloned, and the copy's model has no material. Filename, type, flips and transparency
        /// keep their defaults.
        /// </summary>
        private STLMesh(STLMesh mesh)
        {
            _doubleSided = mesh._doubleSided;
            _stlData = mesh._stlData;
            _userBrush = mesh._userBrush.Clone();
            _defaultBrush = _userBrush;
            _userSelectedColor = mesh._userSelectedColor;
            _visible = mesh._visible;
            _model = new GeometryModel3D(mesh._model.Geometry, null);
        }

        public bool valid() => _stlData != null;

        public STLMesh clone() => new STLMesh(this);
        #endregion

        #region Public Interface

        public event NeedToSaveHandler NeedToSaveChanged;
        public event PropertyChangedEventHandler PropertyChanged;
        
        protected void OnPropertyChanged(string info)
        {
            if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs(info)); }
        }
        protected void OnNeedToSaveChanged(bool needToSave)
        {
            if (NeedToSaveChanged != null) { NeedToSaveChanged(needToSave); }
        }

        /// <summary>
        /// Returns null for an invalid mesh. The type only takes effect on the call that creates
        /// the wrapper.
        /// </summary>
        public ModelSelectable3D getModelVisual3DLabeled(string type)
        {
            if (_stlData == null) return null;
            if(model == null)
            {
                model = new ModelSelectable3D();
                model.Content = _model;
                model.type = type;
                model.stlmesh = this;
            }            
            return model;
        }

        /// <summary>
        /// Null until the other overload has run, for example for a layer never drawn.
        /// </summary>
        public ModelSelectable3D getModelVisual3DLabeled() => model;

        public bool Visible
        {
            get { return _visible; }
            set
            {
                if (_visible != value)
                {
                    _visible = value;
                    OnPropertyChanged("Visible");
                    OnNeedToSaveChanged(true);
                }
            }
        }

        public GeometryModel3D Model
        {
            get { return _model; }
        }

        public Brush defaultBrush { get => _defaultBrush; }

        /// <summary>
        /// Stores the flag only; no event is raised.
        /// </summary>
        public bool Selected
        {
            get { return _selected; }
            set
            {
                if (_selected != value)
                {
                    _selected = value;
                }
            }
        }

        public int Transparent
        {
            get { return _transparent; }
            // Expects 0 to 255 and a SolidColorBrush in UserBrush, else the cast throws. A value
            // of 55 builds a new brush with alpha 200 and the old RGB; the byte cast wraps values
            // outside the range.
            set
            {
                if (_transparent != value)
                {
                    _transparent = value;
                    var oldColor = ((SolidColorBrush)UserBrush).Color;
                    UserBrush = new SolidColorBrush(Color.FromArgb((byte)(255 - _transparent), oldColor.R, oldColor.G, oldColor.B));
                    OnNeedToSaveChanged(true);
                }
            }
        }

        public string LayerName { get; set; }

        public Brush UserBrush
        {
            get { return _userBrush; }
            // Raises both events even when the same brush is set again, and changes no material on
            // _model. The first brush seen also becomes the default.
            set {
                _userBrush = value;
                if (_defaultBrush == null) _defaultBrush = _userBrush;
                OnPropertyChanged("UserBrush");
                OnNeedToSaveChanged(true);
            }
        }

        public bool UserSelectedColor
        {
            get { return _userSelectedColor; }
            // Notifies under the name UserBrush rather than UserSelectedColor and does not mark
            // the layer as needing save.
            set
            {
                _userSelectedColor = value;
                OnPropertyChanged("UserBrush");
            }
        }

        public bool FlipX
        { 
            get { return _flipX; }
            set 
            {
                // Mirroring twice restores the geometry, so turning the flag off runs the same
                // flip as turning it on.
                if (_flipX != value)
                {
                    _flipX = value;
                    flip(axis.X);
                    OnPropertyChanged("FlipX");
                    OnNeedToSaveChanged(true);
                }
            }
        }

        public bool FlipY
        {
            get { return _flipY; }
            set
            {
                if (_flipY != value)
                {
                    _flipY = value;
                    flip(axis.Y);
                    OnPropertyChanged("FlipY");
                    OnNeedToSaveChanged(true);
                }
            }
        }

        public bool FlipZ
        {
            get { return _flipZ; }
            set
            {
                if (_flipZ != value)
                {
                    _flipZ = value;
                    flip(axis.Z);
                    OnPropertyChanged("FlipZ");
                    OnNeedToSaveChanged(true);
                }
            }
        }

        /// <summary>
        /// An invalid mesh shows "-1 Triangles".
        /// </summary>
        public string FacesCount => getFacesCount() + " Triangles";
        #endregion

        #region Construction Helpers

        public List<IFace> getFaces() => _stlData;
        public int getFacesCount() => _stlData == null ? -1 : _stlData.Count;

        /// <summary>
        /// Called from the two public constructors before any wrapper visual exists. With no user
        /// brush the layer uses light gray at half opacity.
        /// </summary>
        private void Init(List<IFace> faces, bool colored, Brush userBrush, bool doubleSided)
        {
            _doubleSided = doubleSided;
            Brush greyHalfTransp = new SolidColorBrush(Colors.LightGray);
            if (userBrush == null)
            {
                greyHalfTransp.Opacity = 0.5;
                _userBrush = greyHalfTransp;
            }
            else
            {
                _userBrush = userBrush;
            }
            if (_defaultBrush == null) _defaultBrush = _userBrush;
            _stlData = faces;
            MeshGeometry3D triangles = new MeshGeometry3D();

            // Each face gets its own three vertices with the face normal repeated, so faces are
            // shaded flat and share no vertices: face 0 uses indices 0,1,2 and face 1 uses 3,4,5.
            if (!colored)
            {
                int counter = 0;
                foreach (IFace f in faces)
                {
                    triangles.Positions.Add(f.Point1);
                    triangles.Positions.Add(f.Point2);
                    triangles.Positions.Add(f.Point3);

                    triangles.Normals.Add(f.Normal);
                    triangles.Normals.Add(f.Normal);
                    triangles.Normals.Add(f.Normal);

                    triangles.TriangleIndices.Add(counter);
                    triangles.TriangleIndices.Add(counter + 1);
                    triangles.TriangleIndices.Add(counter + 2);

                    counter += 3;
                }

                _model.Geometry = triangles;
                _model.Material = new DiffuseMaterial(_userBrush);
                if (doubleSided)
                    _model.BackMaterial = new DiffuseMaterial(_userBrush);
            }
            else
            {
                // Lays the faces out on a near-square grid of 2×2-pixel cells: 10 faces give 4
                // cells per row and 3 rows, so an 8×6 pixel texture.
                int facesPerSide = (int)Math.Ceiling(Math.Sqrt(faces.Count));
                int actualSideSize = (int)Math.Ceiling((double)faces.Count / facesPerSide);
                double actualSideX = 2 * facesPerSide;
                double actualSideY = 2 * actualSideSize;
                // Half a pixel in texture units, added to each coordinate so it lands on a pixel
                // centre: 1/16 across for an 8-pixel width.
                double mid_x = 1 / (2 * actualSideX);
                double mid_y = 1 / (2 * actualSideY);
                WriteableBitmap wbTexture = new WriteableBitmap((int)actualSideX, (int)actualSideY, 1, 1, PixelFormats.Bgr32, null);

                // For Bgr32 this is 4 bytes per pixel and width × 4 bytes per row; the fourth byte
                // of each pixel stays 0.
                int stride = (wbTexture.PixelWidth * wbTexture.Format.BitsPerPixel + 7) / 8;
                int bytesPerPix = (int)Math.Ceiling((double)wbTexture.Format.BitsPerPixel / 8);
                int bytesSize = stride * wbTexture.PixelHeight;
                byte[] pixData = new byte[bytesSize];                

                int counter = 0;
                foreach (IFace f in faces)
                {
                    triangles.Positions.Add(f.Point1);
                    triangles.Positions.Add(f.Point2);
                    triangles.Positions.Add(f.Point3);

                    triangles.Normals.Add(f.Normal);
                    triangles.Normals.Add(f.Normal);
                    triangles.Normals.Add(f.Normal);

                    triangles.TriangleIndices.Add(counter * 3);
                    triangles.TriangleIndices.Add(counter * 3 + 1);
                    triangles.TriangleIndices.Add(counter * 3 + 2);
                    
                    //отрезок счетчика на котором находится треугольник с определенным цветом
                    int x = (counter % facesPerSide) * 2;
                    int y = (counter / facesPerSide) * 2;
                    // Byte offset of pixel (x, y), written in B, G, R order. Face 5 on the 4-wide
                    // grid lands at x = 2, y = 2.
                    int id = y * stride + x * bytesPerPix;
                    pixData[id] = f.Color1.B;
                    pixData[id + 1] = f.Color1.G;
                    pixData[id + 2] = f.Color1.R;
                    id = (y + 1) * stride + x * bytesPerPix;
                    pixData[id] = f.Color2.B;
                    pixData[id + 1] = f.Color2.G;
                    pixData[id + 2] = f.Color2.R;
                    id = (y + 1) * stride + (x + 1) * bytesPerPix;
                    pixData[id] = f.Color3.B;
                    pixData[id + 1] = f.Color3.G;
                    pixData[id + 2] = f.Color3.R;

                    // The cell's fourth pixel, which no vertex maps to, holds the average of
                    // Color1 and Color3, made by halving their sum.
                    id = y * stride + (x + 1) * bytesPerPix;
                    pixData[id] = (byte)((f.Color1.B + f.Color3.B)>>1);
                    pixData[id + 1] = (byte)((f.Color1.G + f.Color3.G) >> 1);
                    pixData[id + 2] = (byte)((f.Color1.R + f.Color3.R) >> 1);

                    //разделение текстуры на отрезки, которые будут использованы для окрашивания треугольников
                    triangles.TextureCoordinates.Add(new Point(x / actualSideX + mid_x, y / actualSideY + mid_y));
                    // Point1 samples pixel (x, y), Point2 pixel (x, y+1) and Point3 pixel (x+1,
                    // y+1), so each vertex picks up its own colour.
                    triangles.TextureCoordinates.Add(new Point(x / actualSideX + mid_x, (y + 1) / actualSideY + mid_y));
                    triangles.TextureCoordinates.Add(new Point((x + 1) / actualSideX + mid_x, (y + 1) / actualSideY + mid_y));

                    counter++;
                }

                // All pixels are written in one call after the loop, then the bitmap is frozen so
                // it can no longer change.
                wbTexture.WritePixels(new Int32Rect(0, 0, wbTexture.PixelWidth, wbTexture.PixelHeight), pixData, stride, 0);
                wbTexture.Freeze();
                var brush1 = new ImageBrush(wbTexture);
                brush1.ViewportUnits = BrushMappingMode.Absolute;
                _model.Geometry = triangles;
                _model.Material = new DiffuseMaterial(brush1);
                if (doubleSided)
                    _model.BackMaterial = new DiffuseMaterial(brush1);
            }
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Both brushes must be SolidColorBrush for the casts. The user colour's alpha stores
        /// transparency, and the flip flags are saved as flags to be replayed on freshly loaded
        /// geometry.
        /// </summary>
        public MeshSerialize getSerialize()
        {
            var ser = new MeshSerialize();
            ser.DefaultColor = ((SolidColorBrush)defaultBrush).Color;
            ser.UserColor = ((SolidColorBrush)_userBrush).Color;
            ser.Filename = _filename;
            ser.Visible = Visible;
            ser.Type = (int)Type;
            ser.DoubleSided = _doubleSided;

            ser.FlipX = FlipX;
            ser.FlipY = FlipY;
            ser.FlipZ = FlipZ;
            return ser;
        }

        #endregion

        /// <summary>
        /// Mirrors the mesh across one axis in both the geometry and the face list, showing
        /// progress on the taskbar.
        /// </summary>
        private void flip(axis a)
        {
            // A layer whose file did not load has no geometry to mirror.
            if (!valid()) return;
            int currentstep = 0;
            MeshGeometry3D mesh = (MeshGeometry3D)_model.Geometry;
            // Counts one step per vertex normal and per face, reported every thousandth: 3,000
            // faces give 9,000 + 3,000 = 12,000 steps, updated every 12.
            int cntSteps = mesh.Normals.Count + _stlData.Count;
            int intervalSteps = cntSteps / 1000;
            if (intervalSteps < 1) intervalSteps = 1;
            Microsoft.WindowsAPICodePack.Taskbar.TaskbarManager.Instance.SetProgressState(Microsoft.WindowsAPICodePack.Taskbar.TaskbarProgressBarState.Normal);
            Microsoft.WindowsAPICodePack.Taskbar.TaskbarManager.Instance.SetProgressValue(currentstep, cntSteps);
            
            // Init adds one normal per position, so the normal count covers every position too.
            for (int i = 0; i < mesh.Normals.Count; i++)
            {
                mesh.Normals[i] = multipleVector3D(mesh.Normals[i], flipVector[(int)a]);
                mesh.Positions[i] = multipleVector3D(mesh.Positions[i], flipPoint[(int)a]);
                if (++currentstep % intervalSteps == 0) Microsoft.WindowsAPICodePack.Taskbar.TaskbarManager.Instance.SetProgressValue(currentstep, cntSteps);
            }
            // Swapping the last two indices of each triangle restores the winding that mirroring
            // reversed, so front faces stay in front.
            for (int i = 0; i < mesh.TriangleIndices.Count; i += 3)
            {
                int index = mesh.TriangleIndices[i + 1];
                mesh.TriangleIndices[i + 1] = mesh.TriangleIndices[i + 2];
                mesh.TriangleIndices[i + 2] = index;
            }

            // Faces are independent and updated in parallel; the shared step counter goes through
            // Interlocked.
            System.Threading.Tasks.Parallel.For(0, _stlData.Count, i =>
            {
                _stlData[i].Point1 = multipleVector3D(_stlData[i].Point1, flipPoint[(int)a]);
                _stlData[i].Point2 = multipleVector3D(_stlData[i].Point2, flipPoint[(int)a]);
                _stlData[i].Point3 = multipleVector3D(_stlData[i].Point3, flipPoint[(int)a]);
                if (System.Threading.Interlocked.Increment(ref currentstep) % intervalSteps == 0)
                {
                    Microsoft.WindowsAPICodePack.Taskbar.TaskbarManager.Instance.SetProgressValue(currentstep, cntSteps);
                }
            });

            // Resets the bar to zero and hides it.
            Microsoft.WindowsAPICodePack.Taskbar.TaskbarManager.Instance.SetProgressValue(0, cntSteps);
            Microsoft.WindowsAPICodePack.Taskbar.TaskbarManager.Instance.SetProgressState(Microsoft.WindowsAPICodePack.Taskbar.TaskbarProgressBarState.NoProgress);
        }

        /// <summary>
        /// Component-wise product; a factor of -1 on one axis negates that axis.
        /// </summary>
        private static Vector3D multipleVector3D(Vector3D v1,Vector3D v2)
        {
            return new Vector3D(v1.X * v2.X, v1.Y * v2.Y, v1.Z * v2.Z);
        }

        private static Point3D multipleVector3D(Point3D v1, Point3D v2)
        {
            return new Point3D(v1.X * v2.X, v1.Y * v2.Y, v1.Z * v2.Z);
        }
    }
}
