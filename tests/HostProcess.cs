using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

// One game at a time: each runs a host process, and the machine has few cores.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the game as a player does: the host process with its stand-in game server, commands on its
// standard input (tree, send, wait, quit), the screen and the log read from its output.
public sealed class HostProcess : IDisposable
{
	static readonly object dataLock = new object();
	readonly Process process;
	readonly StringBuilder output = new StringBuilder();
	readonly string folder = Path.Combine(Path.GetTempPath(), "host-" + Guid.NewGuid().ToString("N"));

	// prefs: a PlayerPrefs file kept between runs (else one of this run's own).
	public HostProcess(string scene, string seed = null, string prefs = null)
	{
		string dir = AppContext.BaseDirectory;
		lock (dataLock)
		{
			string bin = Path.Combine(dir, "Resources/textassets/data.bin");
			string json = Path.Combine(dir, "Resources/textassets/data.json");
			if (!File.Exists(bin) || File.GetLastWriteTimeUtc(bin) < File.GetLastWriteTimeUtc(json)) MakeData.Run(json, bin);
		}
		Directory.CreateDirectory(folder);
		var info = new ProcessStartInfo("dotnet", $"\"{Path.Combine(dir, "Host.dll")}\" {scene}")
		{
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
			UseShellExecute = false, WorkingDirectory = folder,
		};
		info.Environment["GATESERVER_PORT"] = FreePort().ToString();
		info.Environment["PLAYERPREFS_FILE"] = prefs ?? Path.Combine(folder, "playerprefs.json");
		info.Environment["UNITY_PERSISTENT_DATA"] = folder;
		if (seed != null) info.Environment["GAMESERVER_SEED"] = Path.Combine(dir, seed);
		process = Process.Start(info);
		process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
		process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
		process.BeginOutputReadLine();
		process.BeginErrorReadLine();
	}

	// A free port for the web server (the battle and chat stand-ins take the next two).
	internal static int FreePort()
	{
		while (true)
		{
			var l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			if (port < 65000 && Free(port + 1) && Free(port + 2)) return port;
		}
	}

	static bool Free(int port)
	{
		try
		{
			var l = new TcpListener(IPAddress.Loopback, port);
			l.Start();
			l.Stop();
			return true;
		}
		catch (SocketException)
		{
			return false;
		}
	}

	public string Output { get { lock (output) return output.ToString(); } }

	public bool Exited => process.WaitForExit(0);

	// Sends one command and waits for the host's answer to it.
	string Command(string line, string answer)
	{
		int from = Output.Length;
		process.StandardInput.WriteLine(line);
		var clock = Stopwatch.StartNew();
		while (clock.Elapsed.TotalSeconds < 30)
		{
			string text = Output;
			int end = text.IndexOf(answer, from, StringComparison.Ordinal);
			if (end >= 0) return text.Substring(from, end - from);
			if (Exited) return text.Substring(from);
			Thread.Sleep(10);
		}
		throw new TimeoutException($"no answer to '{line}':\n{Output}");
	}

	public string Tree() => Command("tree", "[host] end of tree");

	public string Send(string target, string method, string arg = null) =>
		Command($"send {target} {method} {arg}".TrimEnd(), "[host] ");

	// Types text into the input field on that object, as the player's keyboard does.
	public string Type(string target, string text) => Command($"type {target} {text}", "[host] ");

	public void Touch() => Command("touch", "[host] touched");

	public void Wait(float seconds) => Command($"wait {seconds}", "[host] waited");

	// Lets the game run (frames go on between commands) until the screen shows the text.
	public string WaitFor(string text, float seconds = 20)
	{
		var clock = Stopwatch.StartNew();
		string tree;
		while (!(tree = Tree()).Contains(text))
		{
			if (clock.Elapsed.TotalSeconds > seconds || Exited)
				throw new Xunit.Sdk.XunitException($"'{text}' never showed; screen:\n{tree}\nlog:\n{Output}");
			Thread.Sleep(100);
		}
		return tree;
	}

	public bool Quit()
	{
		if (!Exited) process.StandardInput.WriteLine("quit");
		return process.WaitForExit(20000);
	}

	public void Dispose()
	{
		if (!process.WaitForExit(0)) { try { process.StandardInput.WriteLine("quit"); } catch (IOException) { } }
		if (!process.WaitForExit(10000)) process.Kill(true);
		try { Directory.Delete(folder, true); } catch (IOException) { }
	}
}
