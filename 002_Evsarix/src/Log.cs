/// <summary>
/// The game's log, written to the engine's Debug log; errors are marked "ERROR".
/// </summary>
public static class Log
{
    public static void Debug(object message)
    {
        UnityEngine.Debug.Log(message);
    }

    public static void DebugError(object message)
    {
        UnityEngine.Debug.Log("ERROR " + message);
    }
}
