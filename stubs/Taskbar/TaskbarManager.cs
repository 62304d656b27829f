// Stand-in for the Windows shell's taskbar progress (Microsoft.WindowsAPICodePack.Taskbar): there is
// no Windows taskbar here, so it only keeps the state and value the program last set.
namespace Microsoft.WindowsAPICodePack.Taskbar;

public enum TaskbarProgressBarState
{
	NoProgress,
	Normal
}

public class TaskbarManager
{
	public static TaskbarManager Instance { get; } = new TaskbarManager();

	public TaskbarProgressBarState State { get; private set; }
	public int Value { get; private set; }
	public int Maximum { get; private set; }

	public void SetProgressState(TaskbarProgressBarState state)
	{
		State = state;
	}

	public void SetProgressValue(int currentValue, int maximumValue)
	{
		Value = currentValue;
		Maximum = maximumValue;
	}
}
