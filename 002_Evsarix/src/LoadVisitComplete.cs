/// <summary>
/// A task type with no members of its own; everything comes from Task.
/// </summary>
public class LoadVisitComplete : Task
{
    
}
