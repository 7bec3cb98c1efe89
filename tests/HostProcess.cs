using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json.Linq;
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

	// prefs: a PlayerPrefs file kept between runs (else one of this run's own); gateServerIp: the client's GATESERVER_IP setting.
	public HostProcess(string scene, string seed = null, string prefs = null, string gateServerIp = null)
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
		if (gateServerIp != null) info.Environment["GATESERVER_IP"] = gateServerIp;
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

	// A touch on a model: OnClick to the collider that encloses it.
	public string Click(string target) => Command($"click {target}", "[host] ");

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

	// The title's animation ends, the player touches the screen and signs in with Google (the stand-in signs in at once):
	// server list, version check and login follow.
	public void SignIn()
	{
		WaitFor("Panel_Title(Clone)");
		Send("Panel_Title(Clone)", "OnFinish");
		WaitFor("_lblTouch");
		Send("Panel_Title(Clone)", "OnBtnTouch");
		Send("Panel_Title(Clone)", "OnBtnGoogleBind");
	}

	// The title as a player goes through it, the lists after login, loading, then the lobby's camera shows the lobby.
	public void ToLobby()
	{
		SignIn();
		LobbyShows(60);
	}

	// The lobby scene is there, and its camera shows the lobby.
	public void LobbyShows(float seconds = 30)
	{
		WaitFor("Scene_Lobby [", seconds);
		Send("Scene_Lobby/_cameraAnimator", "EventLobbyShow");
	}

	// The player turns on every filter of an android list (grade, class, role); placeholder toggles start off.
	public void Filters(string panel)
	{
		foreach (var (name, count) in new[] { ("_toggleGrade", 4), ("_toggleType", 3), ("_toggleRole", 3) })
			for (int i = 0; i < count; i++)
				Send($"{panel}/{name}[{i}]", "OnClick");
	}

	// The text of a localization key, as the game shows it.
	public static string Message(string key, params object[] args) => string.Format(File.ReadLines(Path.Combine(AppContext.BaseDirectory, "Resources/Localization.txt"))
		.First(l => l.StartsWith(key + ",")).Split(',')[1], args);

	// The account of seed.json changed by edit, in a file of its own.
	public static string Seed(Action<JObject> edit)
	{
		string seed = Path.Combine(Path.GetTempPath(), "seed-" + Guid.NewGuid().ToString("N") + ".json");
		var account = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")));
		edit?.Invoke(account);
		File.WriteAllText(seed, account.ToString());
		return seed;
	}

	// The first label of that name on the screen, as a number ("5,100" -> 5100).
	public static int Number(string tree, string label) =>
		int.Parse(Regex.Match(tree, Regex.Escape(label) + @" \[UILabel\] ""([\d,]+)").Groups[1].Value.Replace(",", ""));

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
