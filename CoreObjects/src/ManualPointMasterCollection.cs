/*
 * An observable list of ManualPointMaster items that raises RedrawEvent on adds and removes made
 * through this type, and keeps ReadyToCompute in step with how often the masters have moved.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace CoreObjects
{
    public class ManualPointMasterCollection : ObservableCollection<ManualPointMaster>
    {
        public event RedrawEventHandler RedrawEvent;
        protected virtual void OnRedrawEvent()
        {
            if (RedrawEvent != null)
                RedrawEvent();
        }
        public bool ManualPointsOn = false;

        private bool readyToCompute = false;

        public bool ReadyToCompute
        {
            get { return readyToCompute; }
            set
            {
                readyToCompute = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ReadyToCompute"));
            }
        }

        /// <summary>
        /// Rebuilds ReadyToCompute on each CntHasBeenMoved change; it becomes true once any master
        /// reaches 2 or more. For example, counts {1, 1} give false and {0, 3} give true.
        /// </summary>
        public void MasterChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "CntHasBeenMoved":
                    this.ReadyToCompute = false;
                    foreach (ManualPointMaster mpm in this)
                        if (mpm.CntHasBeenMoved > 1)
                        {
                            this.ReadyToCompute = true;
                            break;
                        }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Hides rather than overrides the base method, so adds made through a Collection or IList
        /// reference raise no RedrawEvent.
        /// </summary>
        public new void Add(ManualPointMaster item)
        {
            base.Add(item);
            OnRedrawEvent();
        }

        public new bool Remove(ManualPointMaster item)
        {
            // RedrawEvent is raised even when the item was absent and b is false.
            bool b = base.Remove(item);
            OnRedrawEvent();
            return b;
        }
    }
}
