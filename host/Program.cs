using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;

// The start: Unity loads the game's scenes and calls their scripts; this program does that part.
// dotnet run --project host [-- --scene NAME] [--server URL] [--data DIR]
public static class HostProgram
{
	public static int Main(string[] args)
	{
		string scene = "Boot_android", server = null, repo = Scenes.FindRepoRoot(), data = Path.Combine(repo, "data");
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--scene") scene = args[i + 1];
			else if (args[i] == "--server") server = args[i + 1];
			else if (args[i] == "--data") data = args[i + 1];
		}
		EngineHost.ResourcesRoot = Path.Combine(repo, "Resources");
		EngineHost.DataPath = Path.Combine(data, "client");
		Directory.CreateDirectory(EngineHost.DataPath);
		GameServer.Server local = null;
		if (server == null)
		{
			local = new GameServer.Server(Path.Combine(data, "server"), EngineHost.ResourcesRoot);
			local.Start();
			server = local.Url;
		}
		Config.SERVER_URL = server.EndsWith("/") ? server : server + "/";
		Console.WriteLine("host: server " + Config.SERVER_URL + ", data " + data + ", scene " + scene);
		Scenes.Register();
		EngineHost.LoadScene(scene);
		EngineHost.Frame();

		var lines = new BlockingCollection<string>();
		new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true }.Start();
		const float dt = 1f / 30;
		float waitLeft = 0;
		while (!EngineHost.QuitRequested)
		{
			// Game time moves only by a command's frame and by `wait`, so a typed script runs the same each time.
			if (waitLeft <= 0 && !(lines.TryTake(out string line, Timeout.Infinite) && Commands.Run(line.Trim(), ref waitLeft))) break;
			EngineHost.Frame(dt);
			waitLeft -= dt;
			Thread.Sleep(5);
		}
		Console.WriteLine("host: " + (EngineHost.QuitRequested ? "the game quit" : "input ended"));
		local?.Stop();
		return 0;
	}
}
