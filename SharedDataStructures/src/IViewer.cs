/*
 * Plugin contract for a viewer that can be shown and hidden.
 */
namespace SharedDataStructures
{
    public interface IViewer : IPlugin
    {
        void Show();
        void Hide();
    }
}
