using System.Collections.Generic;
using System.ComponentModel;

namespace CoreObjects
{
    /// <summary>
    /// A BindingList that sorts when a column of its grid is clicked.
    /// </summary>
    public class SortBindingList<T> : BindingList<T>
    {
        //SKELETON
    }
}
