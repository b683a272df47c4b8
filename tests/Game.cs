// Runs the game as the README starts it: the server stand-in on a free port, then the host as a process
// of its own with http_proxy pointing at the server and its own data folder, fed a script of commands.
using System.Diagnostics;
using Microsoft.AspNetCore.Builder;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using Xunit;

public sealed class Game : IDisposable
{
	public static readonly string Repo = FindRepo(AppContext.BaseDirectory);
	public readonly string Data = Directory.CreateTempSubdirectory("quiz-data").FullName;
	public readonly int Port;
	readonly WebApplication server;

	/// <param name="serverFiles">The server's folder: stubs/Server/data unless other files are given.</param>
	public Game(Dictionary<string, string> serverFiles = null)
	{
		var folder = Path.Combine(Repo, "stubs", "Server", "data");
		if (serverFiles != null)
		{
			folder = Directory.CreateTempSubdirectory("quiz-server").FullName;
			foreach (var file in serverFiles) File.WriteAllText(Path.Combine(folder, file.Key), file.Value);
		}
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		Port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		server = GameServer.Start(Port, folder);
	}

	static string FindRepo(string dir) => File.Exists(Path.Combine(dir, "Quiz.slnx")) ? dir : FindRepo(Path.GetDirectoryName(dir.TrimEnd('/')));

	/// <summary>Runs the host on this game's data folder with these commands; returns what it printed.</summary>
	public string RunIn(string dataFolder, params string[] commands)
	{
		var host = AppContext.BaseDirectory.Replace(Path.Combine(Repo, "tests"), Path.Combine(Repo, "host"));
		var start = new ProcessStartInfo("dotnet", [Path.Combine(host, "Host.dll"), dataFolder])
		{
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
		};
		start.Environment["http_proxy"] = "http://127.0.0.1:" + Port;
		using var process = Process.Start(start);
		var errors = process.StandardError.ReadToEndAsync();
		process.StandardInput.Write(string.Join("\n", commands) + "\n");
		process.StandardInput.Close();
		var output = process.StandardOutput.ReadToEnd();
		Assert.True(process.WaitForExit(60000));
		Assert.DoesNotContain("exception:", errors.Result);
		return output;
	}

	public string Run(params string[] commands) => RunIn(Data, commands);

	public JsonElement Prefs(string dataFolder = null) =>
		JsonDocument.Parse(File.ReadAllText(Path.Combine(dataFolder ?? Data, "prefs.json"))).RootElement;

	/// <summary>A field of a bundled question set's row.</summary>
	public static string Bundled(string set, int row = 0, string field = "ANS") =>
		JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", set + ".json"))).RootElement[row].GetProperty(field).GetString();

	/// <summary>What each look printed: the scene's line and the texts on screen.</summary>
	public static string[] Looks(string output) => output.Split("[look] ").Skip(1)
		.Select(look => string.Join("\n", look.Split('\n').TakeWhile((line, i) => i == 0 || !line.StartsWith('[')))).ToArray();

	public void Dispose() => server.StopAsync().Wait();
}
