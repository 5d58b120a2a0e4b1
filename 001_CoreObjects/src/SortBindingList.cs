using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace CoreObjects
{
    /// <summary>
    /// A BindingList that sorts when a column of its grid is clicked.
    /// </summary>
    public class SortBindingList<T> : BindingList<T>
    {
        private bool isSorted;
        private PropertyDescriptor sortProperty;
        private ListSortDirection sortDirection;

        protected override bool SupportsSortingCore { get { return true; } }
        protected override bool IsSortedCore { get { return isSorted; } }
        protected override PropertyDescriptor SortPropertyCore { get { return sortProperty; } }
        protected override ListSortDirection SortDirectionCore { get { return sortDirection; } }

        /// <summary>
        /// Sorts the items by the property's values.
        /// </summary>
        protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
        {
            List<T> items = this.OrderBy(x => prop.GetValue(x), Comparer<object>.Default).ToList();
            if (direction == ListSortDirection.Descending)
                items.Reverse();
            bool raise = RaiseListChangedEvents;
            RaiseListChangedEvents = false;
            for (int i = 0; i < items.Count; i++)
                this[i] = items[i];
            RaiseListChangedEvents = raise;
            isSorted = true;
            sortProperty = prop;
            sortDirection = direction;
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        protected override void RemoveSortCore()
        {
            isSorted = false;
            sortProperty = null;
        }
    }
}
