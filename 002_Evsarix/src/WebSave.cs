using UnityEngine;

public class WebSave : Task
{
    public WebSave()
    {

    }

    /// <summary>
    /// complete() is called as soon as save(true) returns.
    /// </summary>
    public override void run()
    {
        // No nation loaded (a new account with nothing kept here): nothing to save.
        if (Game.instance.myNation != null) Game.instance.save(true);
        complete();
    }
}
