using System;

// A method handed to a Boo ICallable field, as the Boo compiler wraps one.
public class BooCallable : Boo.Lang.ICallable
{
	private Delegate method;

	public BooCallable(Delegate method)
	{
		this.method = method;
	}

	public virtual object Call(object[] args)
	{
		try { return method.DynamicInvoke(args); }
		catch (System.Reflection.TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); return null; }
	}
}
