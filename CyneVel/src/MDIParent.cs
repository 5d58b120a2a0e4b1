/*
 * Builds the main MDI window. It loads the plug-in types into Options before the project is
 * created, builds the menus, and hosts the WPF 3D view, point table and status controls in child
 * forms that hide instead of closing. It then wires project events to those views. The menu
 * handlers open, save, create and compare projects and keep the last project folder in the
 * settings. After a project is replaced, they call ProjectChanged so that the cameras, the 3D
 * view, the image menu, the scales and the title follow. AskToSave checks BundleView.NeedToSave
 * before a project is replaced or the window closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using CoreObjects;
using CyneVel.Properties;
using SharedDataStructures;

namespace CyneVel
{
    /// <summary>
    /// The main window: an MDI container with the menu bar that starts every job. It loads the
    /// plug-ins, holds the open project and the 3D view, and wires the views to the project.
    /// </summary>
    public class MDIParent : Form
    {
        /// <summary>
        /// The open project.
        /// </summary>
        public BundleView BundleViewData;

        /// <summary>
        /// One line for each feature that a loaded plug-in reports available.
        /// </summary>
        public string activatedFeatures = "";

        /// <summary>
        /// The one geometry table of the project.
        /// </summary>
        public geometryTable GeometryWindow;

        /// <summary>
        /// Child windows are made once and then kept. Hosted forms only hide on a user close,
        /// scales, coordinateSystem and meshLayers are rebuilt once disposed, and flangeDialog is
        /// set back to null when its window closes.
        /// </summary>
        private MenuStrip menuStrip;
        private ToolStripMenuItem imagesMenu;
        private FlangeDialog flangeDialog;
        private ThreeDControl threeDControl;
        private Form threeDForm;
        private Form pointTableForm;
        private Form statusForm;
        private scaleWindow scales;
        private CoordinateSystemForm coordinateSystem;
        private meshLayersWindow meshLayers;

        // The new project being made with newProjectControl.
        private string newProjectPath = "";
        /// <summary>
        /// Result of the bundle plug-in's processing. It stays null until a run in Process
        /// succeeds, and it is reset when a new-project dialog starts or is cancelled.
        /// </summary>
        private BasicBundleSerialize newProjectBundle;

        public MDIParent()
        {
            IsMdiContainer = true;
            Text = "CyneVel";
            Icon = Properties.Resources.QuabeBex;
            WindowState = FormWindowState.Maximized;

            // Plug-ins are loaded first, so Options holds their types before the project, the
            // menus and the views are created.
            LoadPlugIns();
            BundleViewData = new BundleView();
            // The project's start folder comes from the last saved setting; Open, Save and the
            // new-project path all write that setting back.
            BundleViewData.InitialPath = Settings.Default.LastProjectPath;

            menuStrip = new MenuStrip();
            ToolStripMenuItem file = AddMenu("&File");
            AddItem(file, "&New project...", NewProject_Click);
            AddItem(file, "&Open...", Open_Click);
            AddItem(file, "&Save", Save_Click);
            AddItem(file, "Save &as...", SaveAs_Click);
            AddItem(file, "Load &mesh...", LoadMesh_Click);
            AddItem(file, "&Compare with project...", Compare_Click);
            AddItem(file, "&Export comparison...", ExportComparison_Click);
            AddItem(file, "E&xit", (s, e) => Close());
            ToolStripMenuItem view = AddMenu("&View");
            // ShowChild reads threeDForm, pointTableForm and statusForm only when the item is
            // clicked, after the constructor has created them further down.
            AddItem(view, "&3D view", (s, e) => ShowChild(threeDForm));
            // Images gets no click handler; refreshImageMenuItems fills its submenu.
            imagesMenu = AddItem(view, "&Images", null);
            AddItem(view, "&Point table", (s, e) => ShowChild(pointTableForm));
            AddItem(view, "&Status", (s, e) => ShowChild(statusForm));
            AddItem(view, "&Mesh layers", MeshLayers_Click);
            ToolStripMenuItem tools = AddMenu("&Tools");
            AddItem(tools, "&Scales", Scales_Click);
            AddItem(tools, "&Coordinate system", CoordinateSystem_Click);
            AddItem(tools, "&Geometry table", (s, e) => ShowChild(GeometryWindow));
            AddItem(tools, "Camera &positions", CameraPositions_Click);
            AddItem(tools, "&Flange dialog", FlangeDialog_Click);
            ToolStripMenuItem geometry = AddMenu("&Geometry");
            // Each geometry item gives AddGeometry an input check and an add function. Add methods
            // without a result are wrapped to return an empty message, while addCylinder's own
            // string is passed through and shown as an error when it is not empty.
            AddItem(geometry, "&Distance", (s, e) => AddGeometry(CheckGeometryInputs.CheckDistanceInputs, p => { BundleViewData.geometryList.addDistance(p); return ""; }));
            AddItem(geometry, "&Plane", (s, e) => AddGeometry(CheckGeometryInputs.CheckPlaneInputs, p => { BundleViewData.geometryList.addPlane(p); return ""; }));
            AddItem(geometry, "&Sphere", (s, e) => AddGeometry(CheckGeometryInputs.CheckSphereInputs, p => { BundleViewData.geometryList.addSphere(p); return ""; }));
            AddItem(geometry, "C&ylinder", (s, e) => AddGeometry(CheckGeometryInputs.CheckCylinderInputs, BundleViewData.geometryList.addCylinder));
            AddItem(geometry, "&Circle", (s, e) => AddGeometry(CheckGeometryInputs.CheckCircleInputs, p => { BundleViewData.geometryList.addCircle(p); return ""; }));
            // Angle and point projection are handled by the geometry table itself. The lambdas
            // read GeometryWindow only when clicked, after it has been assigned below.
            AddItem(geometry, "&Angle", (s, e) => GeometryWindow.measureAngle_Click(s, e));
            AddItem(geometry, "P&oint projection", (s, e) => GeometryWindow.planePointProjection_Click(s, e));
            AddItem(geometry, "C&ut planes", (s, e) => AddGeometry(CheckGeometryInputs.CheckInputsCutPlane, p => { BundleViewData.geometryList.addCutPlane(p); return ""; }));
            ToolStripMenuItem help = AddMenu("&Help");
            AddItem(help, "&About", About_Click);
            AddItem(help, "Send &error report", (s, e) => new ErrorWindow().ShowDialog());
            MainMenuStrip = menuStrip;
            Controls.Add(menuStrip);

            // The 3D control's model and 2D overlay become the project's canvases before the
            // control is placed in its child form.
            threeDControl = new ThreeDControl(this);
            BundleViewData.SetCanvases(threeDControl.visualModel, threeDControl.viewPort2D);
            threeDForm = HostChild(threeDControl, "3D");
            // Comparisons and geometry deformations switch the 3D view's comparison controls on
            // when they are created and off when they are invalidated.
            BundleViewData.deformationList.ShowDeformationControls += threeDControl.TurnOnCompareControls;
            BundleViewData.deformationList.InvalidateDeformation += threeDControl.TurnOffCompareControls;
            BundleViewData.geometryList.CreateGeometryDeformation += threeDControl.TurnOnCompareControls;
            BundleViewData.geometryList.InvalidateDeformation += threeDControl.TurnOffCompareControls;
            // The |= operator can only set NeedToSave, so a false from the mesh layers never
            // clears unsaved changes made elsewhere.
            BundleViewData.MeshLayers.NeedToSaveChanged += needToSave => BundleViewData.NeedToSave |= needToSave;
            // An index from the 3D view always opens the project's own image, never an image of a
            // compared project.
            threeDControl.Display2DEvent += index => Open2D(BundleViewData.images, index, false);
            // The 2D views show images by their number: when the images are replaced, they close.
            BundleViewData.images.CollectionChanged += (s, e) =>
            {
                // Only a Reset closes the views; single adds or removes leave open 2D windows as
                // they are.
                if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
                    foreach (TwoDSituation situation in MdiChildren.OfType<TwoDSituation>())
                        situation.Close();
            };

            // The point table binds to the project's points and receives their property changes
            // directly.
            pointDataControl pointTable = new pointDataControl { DataContext = BundleViewData.points3D };
            BundleViewData.points3D.PropertyChanged += pointTable.pointPropertyChanged;
            pointTableForm = HostChild(pointTable, "Point table");
            statusForm = HostChild(new statusDataControl(BundleViewData), "Status");
            // The geometry table follows the selection of the geometry list through SelectLine.
            GeometryWindow = new geometryTable(this);
            BundleViewData.geometryList.SelectionChanged += GeometryWindow.SelectLine;

            // Closing the main window can be cancelled through AskToSave.
            FormClosing += MDIParent_FormClosing;
            // Shown fires once, so the 3D view opens as soon as the main window first appears.
            Shown += (s, e) => ShowChild(threeDForm);
        }

        /// <summary>
        /// Finds the plug-ins in the Plugins folder beside the program and lists the features
        /// they report available.
        /// </summary>
        private void LoadPlugIns()
        {
            // Plug-ins are looked for in a Plugins folder beside the executable. A null result
            // from the loader becomes an empty list, so the loop below and later lookups simply
            // find no types.
            string folder = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "Plugins");
            CoreObjects.Options.plugInClasses = PluginLoader<IPlugin>.LoadPlugins(folder) ?? new List<Type>();
            // Both Options fields then refer to the same list object.
            CoreObjects.Options.generalPlugInClasses = CoreObjects.Options.plugInClasses;
            foreach (Type t in CoreObjects.Options.plugInClasses)
            {
                // Each plug-in type is instantiated here only to read its availability properties,
                // which requires a public parameterless constructor.
                object plugIn = Activator.CreateInstance(t);
                // Every public property whose name starts with IsAvailable is read, including the
                // bare IsAvailable, which adds an empty suffix.
                foreach (PropertyInfo p in t.GetProperties().Where(p => p.Name.StartsWith("IsAvailable")))
                {
                    object value = p.GetValue(plugIn, null);
                    // Because && binds tighter than ||, a line is added for a true bool or a
                    // positive int. For example, type T with IsAvailableFoo = true adds "T Foo",
                    // and IsAvailableBar = 3 adds "T Bar 3".
                    if (value is bool && (bool)value || value is int && (int)value > 0)
                        activatedFeatures += t.Name + " " + p.Name.Substring("IsAvailable".Length) + (value is int ? " " + value : "") + Environment.NewLine;
                }
            }
        }

        private ToolStripMenuItem AddMenu(string text)
        {
            ToolStripMenuItem menu = new ToolStripMenuItem(text);
            menuStrip.Items.Add(menu);
            return menu;
        }

        /// <summary>
        /// A null click handler leaves the item as a plain submenu holder.
        /// </summary>
        private static ToolStripMenuItem AddItem(ToolStripMenuItem menu, string text, EventHandler click)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text, null, click);
            menu.DropDownItems.Add(item);
            return item;
        }

        /// <summary>
        /// An MDI child window hosting a WPF control; closing it only hides it.
        /// </summary>
        private Form HostChild(System.Windows.UIElement control, string title)
        {
            // Each child is 700 by 500, takes the main window's icon, and is filled by an
            // ElementHost around the WPF control.
            Form child = new Form { Text = title, MdiParent = this, Icon = Icon, Width = 700, Height = 500 };
            child.Controls.Add(new ElementHost { Dock = DockStyle.Fill, Child = control });
            child.FormClosing += (s, e) =>
            {
                // Only a close by the user becomes hiding, so ShowChild brings back the same form
                // and control. Other close reasons, such as the MDI parent closing, close the form
                // for real.
                if (e.CloseReason == CloseReason.UserClosing)
                {
                    e.Cancel = true;
                    child.Hide();
                }
            };
            return child;
        }

        private static void ShowChild(Form child)
        {
            // Activate after Show brings a hidden or covered child to the front.
            child.Show();
            child.Activate();
        }

        /// <summary>
        /// Shows a newly opened or changed project in the views.
        /// </summary>
        private void ProjectChanged()
        {
            // The cameras are drawn before the 3D view is reset; the scale window is updated only
            // if it has been created.
            threeDControl.DrawCameras();
            threeDControl.ResetThreeD(this, EventArgs.Empty);
            refreshImageMenuItems();
            if (scales != null)
                scales.UpdateContent(this, EventArgs.Empty);
            Text = "CyneVel - " + BundleViewData.Filename;
        }

        /// <summary>
        /// Rebuilds View > Images: one item an image of the project, and one submenu for the
        /// images of each compared project.
        /// </summary>
        public void refreshImageMenuItems()
        {
            // Clearing first means repeated calls, after a comparison or a camera change, never
            // duplicate items.
            imagesMenu.DropDownItems.Clear();
            AddImageItems(imagesMenu, BundleViewData.images, false);
            foreach (DeformationData defo in BundleViewData.deformationList)
            {
                // A compared project's images are rebuilt from its refined bundle into a new list.
                // Position i there matches the saved image i, which keeps Image.Index in step with
                // the list.
                BasicBundleSerialize compared = defo.bundleToBeCompared.RefinedBasicBundle;
                // The new list shares the project's points3D, so manual points added in these
                // images also skip the project's point numbers.
                ImagesList images = new ImagesList { points3D = BundleViewData.points3D };
                for (int i = 0; i < compared.ImageSerializable.Count; i++)
                    images.Add(BundleView.NewImage(compared.ImageSerializable[i], compared.CameraSerializable, i));
                // The submenu is titled with the comparison's file name and has no handler of its
                // own.
                AddImageItems(AddItem(imagesMenu, defo.FileName, null), images, true);
            }
        }

        private void AddImageItems(ToolStripMenuItem menu, ImagesList images, bool compare)
        {
            foreach (CoreObjects.Image image in images)
            {
                // Each item captures its own index. Labels are 1-based, so image 0 appears as "1
                // name".
                int index = image.Index;
                AddItem(menu, (index + 1) + " " + image.FileName, (s, e) => Open2D(images, index, compare));
            }
        }

        /// <summary>
        /// The 2D view of an image.
        /// </summary>
        private void Open2D(ImagesList images, int index, bool compare)
        {
            // Indices outside the list, for example from the 3D view, are ignored.
            if (index < 0 || index >= images.Count)
                return;
            // A new 2D window is made on each call, so the same image can be open in several
            // windows.
            TwoDSituation situation = new TwoDSituation(this, images, BundleViewData.points3D, index, compare);
            situation.TwoDControl.NeedToSaveEvent += needToSave => BundleViewData.NeedToSave |= needToSave;
            // Manual points added or deleted in one 2D view are redrawn in the others.
            RedrawEventHandler redraw = situation.TwoDControl.redrawWithoutPicture;
            // The redraw handler is removed when the window closes, so the images list stops
            // calling into a closed view and no longer keeps it referenced.
            images.ManualPointsList.RedrawEvent += redraw;
            situation.FormClosed += (s, e) => images.ManualPointsList.RedrawEvent -= redraw;
            situation.Show();
        }

        #region File

        private void Open_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog { Filter = "Project (*.quabebex2;*.csv)|*.quabebex2;*.csv" };
            if (Directory.Exists(Settings.Default.LastProjectPath))
                dialog.InitialDirectory = Settings.Default.LastProjectPath;
            // The file is chosen before the save question, and cancelling either step leaves the
            // open project unchanged.
            if (dialog.ShowDialog(this) != DialogResult.OK || !AskToSave())
                return;
            // A non-empty text from Open is shown as a warning only after the folder is stored and
            // the views are updated.
            string message = BundleViewData.Open(dialog.FileName);
            Settings.Default.LastProjectPath = BundleViewData.InitialPath;
            Settings.Default.Save();
            ProjectChanged();
            if (message != "")
                MessageBox.Show(this, message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        private void Save_Click(object sender, EventArgs e)
        {
            // A project without a file name, or one read from a CSV or another extension, goes
            // through Save as. Only a file with the project extension is overwritten directly, and
            // the check ignores case.
            if (BundleViewData.Filename == "" || Path.GetExtension(BundleViewData.Filename).ToLower() != ".quabebex2")
                SaveAs_Click(sender, e);
            else
                Save(BundleViewData.Filename);
        }

        private void SaveAs_Click(object sender, EventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog { Filter = "Project (*.quabebex2)|*.quabebex2" };
            if (Directory.Exists(BundleViewData.InitialPath))
                dialog.InitialDirectory = BundleViewData.InitialPath;
            if (dialog.ShowDialog(this) == DialogResult.OK)
                Save(dialog.FileName);
        }

        /// <summary>
        /// Writing errors are caught and shown, and the method returns false; only a successful
        /// save updates the folder setting and the title.
        /// </summary>
        private bool Save(string filename)
        {
            try
            {
                BundleViewData.Save(filename);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            Settings.Default.LastProjectPath = BundleViewData.InitialPath;
            Settings.Default.Save();
            Text = "CyneVel - " + filename;
            return true;
        }

        /// <summary>
        /// Asks to save unsaved changes; false when the user cancels.
        /// </summary>
        private bool AskToSave()
        {
            // Without unsaved changes there is nothing to ask.
            if (!BundleViewData.NeedToSave)
                return true;
            DialogResult answer = MessageBox.Show(this, "Save the changes of the project?", Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            if (answer == DialogResult.Cancel)
                return false;
            if (answer == DialogResult.Yes)
            {
                Save_Click(this, EventArgs.Empty);
                // The answer is NeedToSave after the save attempt. If it is still set, for example
                // because Save as was cancelled, the caller stops.
                return !BundleViewData.NeedToSave;
            }
            // No discards the changes without saving.
            return true;
        }

        private void MDIParent_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!AskToSave())
                e.Cancel = true;
        }

        #endregion

        #region File: new project, meshes, comparisons

        private void NewProject_Click(object sender, EventArgs e)
        {
            if (!AskToSave())
                return;
            // These are reset so that a path or bundle from an earlier run of the dialog is not
            // reused.
            newProjectPath = "";
            newProjectBundle = null;
            IBundleProvider bundle = BundleViewData.BundleProvider;
            // The dialog offers waiting for images only when a bundle plug-in exists and reports
            // that feature.
            newProjectControl control = new newProjectControl(BundleViewData.InitialPath, bundle != null && bundle.IsAvailableWaitForImages);
            control.SelectPathEvent += path => newProjectPath = path;
            // The chosen start point file is only stored in the settings; Process loads it when
            // processing starts.
            control.EODEvent += () =>
            {
                OpenFileDialog dialog = new OpenFileDialog { Filter = "Start points (*.eod)|*.eod" };
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                Settings.Default.lastStartPoints = dialog.FileName;
                Settings.Default.Save();
            };
            // Processing uses the folder of the path chosen so far in the dialog.
            control.ProcessEvent += (assistant, waitForImages) => Process(control, waitForImages);
            control.OkEvent += assistant =>
            {
                // Without a processed bundle, both bundles are empty. With one, the base bundle is
                // a deep copy, so it does not share objects with the refined bundle. The name is
                // the chosen file name without its extension.
                BundleViewData.Load(new BundleSerialize
                {
                    Name = Path.GetFileNameWithoutExtension(newProjectPath),
                    RefinedBasicBundle = newProjectBundle ?? new BasicBundleSerialize(),
                    BaseBundle = newProjectBundle != null ? newProjectBundle.DeepCopy() : new BasicBundleSerialize()
                });
                // The new project is saved straight to the chosen path, and the views change only
                // if that save succeeds.
                if (Save(newProjectPath))
                    ProjectChanged();
                control.Close();
                // The assistant "set a scale" goes on with the scales.
                if (assistant == 0)
                    Scales_Click(this, EventArgs.Empty);
            };
            // Cancel drops any processed bundle.
            control.CancelEvent += () => newProjectBundle = null;
            control.ShowSettingsEvent += () =>
            {
                if (bundle != null)
                    new SettingsWindow(bundle).ShowDialog();
            };
            // The dialog is modal, and all the events above fire while it is open.
            control.ShowDialog();
        }

        /// <summary>
        /// The bundle plug-in reads the images of the new project's folder in the background
        /// while the progress window shows its progress.
        /// </summary>
        private void Process(newProjectControl control, bool waitForImages)
        {
            // Without a bundle plug-in nothing starts and the OK button is not enabled here.
            IBundleProvider bundle = BundleViewData.BundleProvider;
            if (bundle == null)
                return;
            string folder = Path.GetDirectoryName(newProjectPath);
            BackgroundWorker worker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
            // The start points the window shows, chosen now or in an earlier session.
            bundle.LoadStartingPoints(Settings.Default.lastStartPoints);
            bundle.WaitForImages = waitForImages;
            bundle.FilePath = folder;
            bundle.backgroundWorker = worker;
            // The progress window reads the same plug-in, and its Cancel button goes to the
            // plug-in's OnCancel.
            ProgressBar progress = new ProgressBar(bundle, waitForImages);
            progress.Cancel.Click += bundle.OnCancel;
            // A WinForms timer ticks on the UI thread every 200 ms and copies Progress and
            // ProgressString into the window while the work runs on the worker thread.
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                progress.progressBar.Value = bundle.Progress;
                progress.ProgressBarText.Text = bundle.ProgressString;
            };
            // AddAndCalculate fills error on the worker thread, and RunWorkerCompleted reads it
            // only after DoWork has finished.
            string error = "";
            worker.DoWork += (s, e) =>
            {
                bundle.AddImages(folder);
                e.Result = bundle.AddAndCalculate(true, out error);
            };
            worker.RunWorkerCompleted += (s, e) =>
            {
                timer.Stop();
                progress.Hide();
                // An exception from DoWork arrives as e.Error. Reading e.Result then would throw,
                // which is why the bundle is taken only in the else branch.
                if (e.Error != null)
                    error = e.Error.Message;
                else
                    newProjectBundle = (BasicBundleSerialize)e.Result;
                if (!string.IsNullOrEmpty(error))
                    MessageBox.Show(this, error, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // OK is enabled after every run, even a failed one. newProjectBundle then keeps
                // its earlier value, which is null unless an earlier run in this dialog succeeded.
                control.enableOkButton();
            };
            // The timer and the window start before the worker, so progress is visible from the
            // first moment.
            timer.Start();
            progress.Show();
            worker.RunWorkerAsync();
        }

        private void LoadMesh_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog { Filter = "Mesh (*.stl;*.obj;*.ply)|*.stl;*.obj;*.ply" };
            if (dialog.ShowDialog(this) != DialogResult.OK)
                return;
            STLMesh.Filetype type;
            // The extension without its dot, in lower case (".STL" becomes "stl"), is parsed as a
            // Filetype name. If parsing fails, TryParse leaves the enum's default value.
            Enum.TryParse(Path.GetExtension(dialog.FileName).TrimStart('.').ToLower(), out type);
            STLMesh mesh = new STLMesh(dialog.FileName, type, null, true);
            // An invalid mesh is not added, and the error box shows only the file name.
            if (mesh.valid())
                BundleViewData.MeshLayers.Add(mesh);
            else
                MessageBox.Show(this, dialog.FileName, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Compares the project with the first bundle of another project file: its points are
        /// paired by the pattern of the selected points when that is found, else by the coded
        /// numbers.
        /// </summary>
        private void Compare_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog { Filter = "Project (*.quabebex2;*.csv)|*.quabebex2;*.csv" };
            if (dialog.ShowDialog(this) != DialogResult.OK)
                return;
            // A file that does not load, has no bundle, or has no refined bundle in its first
            // bundle is rejected and its path is shown.
            FileQuabeBex file = HelperMethods.LoadFileQuabeBex(dialog.FileName);
            if (file == null || file.Bundles == null || file.Bundles.Count == 0 || file.Bundles[0].RefinedBasicBundle == null)
            {
                MessageBox.Show(this, dialog.FileName, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            BundleSerialize compared = file.Bundles[0];
            if (string.IsNullOrEmpty(compared.Name))
                compared.Name = Path.GetFileName(dialog.FileName);
            // Only the first bundle of the file is compared.
            DeformationData defo = BundleViewData.NewComparison(compared, DeformationMatchingTypes.AllPointsUnscaled);
            // The || operator short-circuits: with fewer than three selected points AutoMatch is
            // never called, and with three or more, coded numbers are used only when AutoMatch
            // returns false.
            if (BundleViewData.points3D.CountSelected < 3 || !defo.AutoMatch())
                defo.AddCodedPointNumbers();
            BundleViewData.AddComparison(defo);
            // The compared project's images get their own submenu under View > Images.
            refreshImageMenuItems();
        }

        private void ExportComparison_Click(object sender, EventArgs e)
        {
            if (BundleViewData.deformationList.Count == 0)
                return;
            SaveFileDialog dialog = new SaveFileDialog { Filter = "CSV (*.csv)|*.csv" };
            if (dialog.ShowDialog(this) == DialogResult.OK)
                BundleViewData.deformationList[BundleViewData.deformationList.Count - 1].Export(dialog.FileName);
        }

        #endregion

        #region Tools, geometries and views

        private void Scales_Click(object sender, EventArgs e)
        {
            // A scale window closed by the user is disposed, so a new one is created and wired;
            // otherwise the existing one is shown again.
            if (scales == null || scales.IsDisposed)
            {
                scales = new scaleWindow(this);
                // Redrawing moves the project's scales first and then updates the 3D view.
                scales.DrawScalesEvent += () =>
                {
                    BundleViewData.Scales.UpdatePosition();
                    threeDControl.Reposition();
                };
            }
            ShowChild(scales);
        }

        private void CoordinateSystem_Click(object sender, EventArgs e)
        {
            if (coordinateSystem == null || coordinateSystem.IsDisposed)
                coordinateSystem = new CoordinateSystemForm(this);
            ShowChild(coordinateSystem);
        }

        private void CameraPositions_Click(object sender, EventArgs e)
        {
            // The dialog is modal. Cameras and the image menu are refreshed after it closes,
            // whether or not anything changed.
            new CamPos(BundleViewData).ShowDialog();
            threeDControl.DrawCameras();
            refreshImageMenuItems();
        }

        private void MeshLayers_Click(object sender, EventArgs e)
        {
            if (meshLayers == null || meshLayers.IsDisposed)
                meshLayers = new meshLayersWindow(this);
            ShowChild(meshLayers);
        }

        /// <summary>
        /// A geometry on the selected points: first the input check, then the list's
        /// add method; any message is shown.
        /// </summary>
        private void AddGeometry(Func<List<int>, Points3DList, GeometryList, string> check, Func<List<int>, string> add)
        {
            // The selection is read once and given to both the check and the add. For example,
            // points 3, 7 and 9 selected for a plane reach both as the same list.
            List<int> selected = BundleViewData.points3D.SelectedPointNumbers;
            string message = check(selected, BundleViewData.points3D, BundleViewData.geometryList);
            // An empty string means success at each step. Only a successful add marks the project
            // as needing a save, and the first non-empty message is shown as an error.
            if (message == "")
            {
                message = add(selected);
                if (message == "")
                    BundleViewData.NeedToSave = true;
            }
            if (message != "")
                MessageBox.Show(this, message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        #endregion

        #region Help and the flange dialog

        private void About_Click(object sender, EventArgs e)
        {
            // The about box is given the main window through its mdiParent field before it opens
            // modally.
            AboutSelnonix about = new AboutSelnonix(true, null);
            about.mdiParent = this;
            about.ShowDialog();
        }

        private void FlangeDialog_Click(object sender, EventArgs e)
        {
            // The dialog hides itself on OK, so the one instance keeps its slider values; closed
            // with the window's X, it is forgotten and the next click makes a new one.
            if (flangeDialog == null)
            {
                flangeDialog = new FlangeDialog();
                flangeDialog.Closed += (s, a) => flangeDialog = null;
            }
            // Show does not block, so the dialog stays usable beside the main window, and Activate
            // brings an already open one to the front.
            flangeDialog.Show();
            flangeDialog.Activate();
        }

        #endregion
    }
}
