/*
 * Receives results for the API method named by GetApiMethod and prints them in green to the output
 * given at construction; a response is shown as JSON, while a failure prints only a tag.
 */
using System.Collections;
using Evsarix;

/// <summary>
/// My ApiHandler.
/// </summary>
public class MyApiHandler : IApiHandler
{
    private MyCallback.IColorizedOutput output;
    public MyApiHandler(MyCallback.IColorizedOutput output)
    {
        this.output = output;
    }
    //@override
    public string GetApiMethod() 
    {
        return "myApi";
    }

    //@override
    public void HandleResponse(Hashtable apiPayload)
    {
        output.print("[HandleResponse] apiPayload = "+MiniJSON.jsonEncode(apiPayload), "green");
    }

    //@override
    public void HandlerFailure(Hashtable apiPayload, ArrayList exceptions)
    {
        output.print("[HandlerFailure]", "green");
    }
}
