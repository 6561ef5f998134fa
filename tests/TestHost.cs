using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Shared set-up: a fresh engine and an empty data folder for each test.</summary>
public static class TestHost
{
	/// <summary>Destroys every object, forgets assets, and points the data folder at a new empty folder.</summary>
	public static string Fresh()
	{
		// Heartbeat timers and the test servers run on the thread pool: keep blocked connects from starving them.
		System.Threading.ThreadPool.SetMinThreads(16, 16);
		Engine.Reset();
		string dir = Path.Combine(Path.GetTempPath(), "velnetra-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Application.persistentDataPath = dir;
		return dir;
	}

	/// <summary>A free TCP port on 127.0.0.1.</summary>
	public static int FreePort()
	{
		var l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		l.Start();
		int port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}
}
