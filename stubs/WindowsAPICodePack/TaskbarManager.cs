// Stand-in for the taskbar part of the Windows API Code Pack (Microsoft.WindowsAPICodePack.Taskbar):
// the Windows taskbar is a host, so this only keeps the progress state and value that the program
// reports; it is called from worker threads.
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
        private readonly object sync = new object();

        public static TaskbarManager Instance
        {
            get { return instance; }
        }

        public TaskbarProgressBarState ProgressState { get; private set; }
        public int ProgressValue { get; private set; }
        public int ProgressMaximum { get; private set; }

        public void SetProgressState(TaskbarProgressBarState state)
        {
            lock (sync)
                ProgressState = state;
        }

        public void SetProgressValue(int currentValue, int maximumValue)
        {
            lock (sync)
            {
                ProgressValue = currentValue;
                ProgressMaximum = maximumValue;
            }
        }
    }
}
