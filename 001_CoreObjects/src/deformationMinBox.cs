// SKELETON
using System.Windows.Controls;

namespace CoreObjects
{
    public class deformationMinBox : Border
    {
        public delegate void maximiseClickEvent();
        public event maximiseClickEvent OnMaximiseClick;
    }
}
