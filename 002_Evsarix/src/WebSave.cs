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
        Game.instance.save(true);
        complete();
    }
}
