using System.Collections.Generic;

/// <summary>
/// One step of a loading chain. start() runs the task's own run(); when that calls complete(), the
/// children run in the order they were added, consecutive addTaskParallelly ones together, each
/// group after the previous one has completed. After the last, taskCompleteDelegate fires and the
/// parent goes on. error() ends the task and its parents, each with its taskErrorDelegate; a
/// complete() or error() after the end is ignored.
/// </summary>
public class Task
{
    public delegate void TaskDelegate(Task task);

    public string name;
    public TaskDelegate taskCompleteDelegate;
    public TaskDelegate taskErrorDelegate;

    Task parent;
    List<List<Task>> groups = new List<List<Task>>();
    bool lastParallel;
    bool ranOwn;
    bool ended;
    int nextGroup;
    int running;

    public void addTask(Task task)
    {
        task.parent = this;
        groups.Add(new List<Task> { task });
        lastParallel = false;
    }

    public void addTaskParallelly(Task task)
    {
        task.parent = this;
        if (!lastParallel)
        {
            groups.Add(new List<Task>());
        }
        groups[groups.Count - 1].Add(task);
        lastParallel = true;
    }

    public void start()
    {
        run();
    }

    /// <summary>
    /// A plain Task has no work of its own and only runs its children.
    /// </summary>
    public virtual void run()
    {
        complete();
    }

    protected void complete()
    {
        if (ended || ranOwn)
        {
            return;
        }
        ranOwn = true;
        runNextGroup();
    }

    protected void error()
    {
        if (ended)
        {
            return;
        }
        ended = true;
        Log.DebugError("Task " + name + " failed");
        if (taskErrorDelegate != null)
        {
            taskErrorDelegate(this);
        }
        if (parent != null)
        {
            parent.error();
        }
    }

    void runNextGroup()
    {
        if (nextGroup == groups.Count)
        {
            ended = true;
            Log.Debug("Task " + name + " complete");
            if (taskCompleteDelegate != null)
            {
                taskCompleteDelegate(this);
            }
            if (parent != null)
            {
                parent.childComplete();
            }
            return;
        }
        List<Task> group = groups[nextGroup++];
        running = group.Count;
        foreach (Task task in group)
        {
            if (ended)
            {
                return;
            }
            task.start();
        }
    }

    void childComplete()
    {
        if (!ended && --running == 0)
        {
            runNextGroup();
        }
    }
}
