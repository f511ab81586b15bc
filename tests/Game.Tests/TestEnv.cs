using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class TestEnv
{
    public static string RepoRoot { get; } = FindRoot();

    static string FindRoot()
    {
        var d = new DirectoryInfo(AppContext.BaseDirectory);
        while (d != null && !File.Exists(Path.Combine(d.FullName, "Game.csproj"))) d = d.Parent;
        return d?.FullName ?? Directory.GetCurrentDirectory();
    }

    public static void Init()
    {
        EngineHost.Reset();
        EngineHost.ResourcesRoot = Path.Combine(RepoRoot, "Resources");
        EngineHost.DataPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"))).FullName;
    }
}
