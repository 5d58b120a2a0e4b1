// Stand-in for the taskbar part of the Windows API Code Pack (Microsoft.WindowsAPICodePack.Taskbar):
// the Windows taskbar is a host, so this keeps nothing of the progress the program reports.
namespace Microsoft.WindowsAPICodePack.Taskbar
{
    /// <summary>
    /// State of the progress bar on the program's taskbar button.
    /// </summary>
    public enum TaskbarProgressBarState
    {
        NoProgress,
        Indeterminate,
        Normal,
        Error,
        Paused
    }

    /// <summary>
    /// The program's taskbar button.
    /// </summary>
    public class TaskbarManager
    {
        private static readonly TaskbarManager instance = new TaskbarManager();

        public static TaskbarManager Instance
        {
            get { return instance; }
        }

        public void SetProgressState(TaskbarProgressBarState state)
        {
        }

        public void SetProgressValue(int currentValue, int maximumValue)
        {
        }
    }
}
