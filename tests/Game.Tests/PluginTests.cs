/*
 * Checks two engine helpers: a Restraint label that fades on a unit and then destroys itself, and
 * an OverlayManager stack.
 */
using UnityEngine;
using Xunit;

public class PluginTests
{
    [Fact]
    public void RestraintLabelFadesThroughITweenAndDestroysItselfWhenDone()
    {
        TestEnv.Init();
        var unit = new GameObject("unit");
        Restraint r = Restraint.getInstance();
        r.run(unit.transform, "x2");
        EngineHost.Run(0.6f);
        Assert.Same(unit.transform, r.transform.parent);
        Assert.Equal("x2", r.txtAgainst.Text);
        Assert.InRange(r.txtAgainst.color.a, 0.001f, 0.1f);
        EngineHost.Run(0.7f);
        // Unity's == reports a destroyed object as null.
        Assert.True(r == null);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void OverlayStackDropsDestroyedEntriesThroughBooEquality()
    {
        TestEnv.Init();
        var stack = new OverlayManager();
        GameObject a = new GameObject("a"), b = new GameObject("b");
        // Pushing b twice still counts once, and destroying a drops it from the stack.
        stack.push(a); stack.push(b); stack.push(b);
        Assert.Equal(2, stack.length());
        Assert.False(stack.isOnTop(a));
        Object.DestroyImmediate(a);
        Assert.True(stack.isOnTop(b));
        Assert.Equal(1, stack.length());
        stack.pop(b);
        Assert.Null(stack.getTopGameObject());
    }
}
