using System.ComponentModel;

namespace CoreObjects
{
    /// <summary>
    /// The BindingList of a comparison's table pairs. No grid binds it, so it does not sort.
    /// </summary>
    public class SortBindingList<T> : BindingList<T>
    {
    }
}
