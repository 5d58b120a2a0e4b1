/*
 * Backs a list view of Points3D rows. A column header click sorts the list's default collection
 * view by that header's Name. The last header and direction are kept, so restoreSort can reapply
 * the same sort after a selection change or an "add" property notification. Selecting rows, or
 * clicking a row that is already selected, toggles each point's IsSelected flag.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CyneVel;
using System.Windows.Data;
using CoreObjects;


namespace CyneVel
{
    /// <summary>
    /// Interaction logic for pointtable.xaml
    /// </summary>
    public partial class pointDataControl : UserControl
    {
        /// <summary>
        /// Remembered sort state. Before any header click the header is null, so restoreSort falls
        /// back to sorting by Number.
        /// </summary>
        GridViewColumnHeader _lastHeaderClicked = null;
        ListSortDirection _lastDirection = ListSortDirection.Descending;

        public pointDataControl()
        {
            InitializeComponent();
        }


        private void GridViewColumnHeaderClick(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader headerClicked = e.OriginalSource as GridViewColumnHeader;

            // The padding header is the filler area to the right of the last column and has no
            // column to sort.
            if (headerClicked != null && headerClicked.Role != GridViewColumnHeaderRole.Padding)
            {
                ListSortDirection direction;

                // A first click on a header, or a click after an ascending sort, sorts descending.
                // A second click on the same header after a descending sort sorts ascending.
                if (headerClicked != _lastHeaderClicked || _lastDirection != ListSortDirection.Descending)
                {
                    direction = ListSortDirection.Descending;
                }
                else
                {
                    direction = ListSortDirection.Ascending;
                }

                sortTable(direction, headerClicked);

            }

        }

        private void sortTable(ListSortDirection direction, GridViewColumnHeader headerClicked)
        {

            // The default view is the one the list shows, so sorting it reorders the rows. It is
            // null when there is no ItemsSource.
            ICollectionView myView = CollectionViewSource.GetDefaultView(ListViewPoints3D.ItemsSource) ;
            if (myView == null)
                return;
            // Cleared so that only one sort key applies at a time.
            myView.SortDescriptions.Clear();

                       
            SortDescription sd;

            // The fallback leaves the remembered state untouched, so later restores keep sorting
            // by Number.
            if (headerClicked == null || headerClicked.Name == "") 
                sd = new SortDescription("Number", ListSortDirection.Ascending);
            else
            {
                // The header's Name must match a property name on the row items.
                sd = new SortDescription(headerClicked.Name, direction);
                _lastHeaderClicked = headerClicked;
                _lastDirection = direction;
            }

            myView.SortDescriptions.Add(sd);

            myView.Refresh();

        }
        
        public void restoreSort()
        {
            sortTable(_lastDirection, _lastHeaderClicked);
        }

        private void points3D_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            //Selection from the rows of the point table
            var selectedNumbers = ListViewPoints3D.SelectedItems.Cast<Points3D>().Select(x => x.Number).ToList();

            Points3DList points = (Points3DList) ListViewPoints3D.DataContext;
            
            // Only rows newly added to the selection flip their flag. Rows that leave the
            // selection keep theirs.
            foreach (Points3D pt in e.AddedItems)
                pt.IsSelected = !pt.IsSelected;

            // Reapplies the remembered sort after the flags change.
            restoreSort();

        }
        
        /// <summary>
        /// Handles PropertyChanged notifications from elsewhere. Only "add" triggers a re-sort, and
        /// every other name is ignored.
        /// </summary>
        public void pointPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "add":
                    restoreSort();
                    break;
                default:
                    break;
            }

        }

        private void ListViewItem_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ListViewItem item = sender as ListViewItem;
            // This runs in the preview phase, before the click changes selection, so
            // item.IsSelected still shows the row's state from before this click.
            if (item != null && item.IsSelected)
            {
                Points3D p = (Points3D)item.Content;
                p.IsSelected = !p.IsSelected;
            }
        }

    }//Fine classe pointDataControl
}//Fine Namespace CyneVel
