using System.Collections.Generic;

/// <summary>
/// The current checklist: its TaskItems and their progress. An item once done stays done.
/// </summary>
public class Task
{
	public List<TaskItem> taskItems = new List<TaskItem>();

	/// <summary>
	/// True when the task has items and every one is done.
	/// </summary>
	public bool Done
	{
		get
		{
			return taskItems.Count > 0 && GetTaskItemsDoneCount() == taskItems.Count;
		}
	}

	public void AddTaskItem(TaskItem item)
	{
		taskItems.Add(item);
	}

	public void ClearTask()
	{
		taskItems.Clear();
	}

	public int GetTaskItemsDoneCount()
	{
		int count = 0;
		for (int i = 0; i < taskItems.Count; i++)
		{
			if (taskItems[i].isDone)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Checks the progress against every item not done yet.
	/// </summary>
	public void UpdateProgress(TaskProgress progress, bool allowOverflow)
	{
		for (int i = 0; i < taskItems.Count; i++)
		{
			if (!taskItems[i].isDone)
			{
				taskItems[i].UpdateProgress(progress, allowOverflow);
			}
		}
	}
}
