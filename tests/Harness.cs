using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the start (example/) in a fresh process as a player would: typed commands on standard
/// input, its own data folder, and what it prints read back.
/// </summary>
static class Harness
{
	/// <summary>The menu's secret sequence of presses: it unlocks Mao and opens the stages.</summary>
	public const string DebugCode = "tap \"Touch Screen\"\ntap \"Debug 1\"\ntap \"Debug 2\"\ntap \"Debug 1\"\ntap \"Debug 2\"\ntap \"Debug 3\"\ntap \"Debug 4\"\ntap \"Debug 3\"\n";

	public static void WriteSave(string dataFolder, object data)
	{
		using (FileStream f = File.Create(Path.Combine(dataFolder, "save.dat")))
			new BinaryFormatter().Serialize(f, data);
	}

	public static SaveData ReadSave(string dataFolder)
	{
		using (FileStream f = File.OpenRead(Path.Combine(dataFolder, "save.dat")))
			return (SaveData)new BinaryFormatter().Deserialize(f);
	}

	/// <summary>Destroys every object that a test built in this process, so that none of it runs in a later test.</summary>
	public static void DestroyBuiltObjects()
	{
		foreach (UnityEngine.GameObject root in UnityEngine.Engine.Roots)
			if (root.transform != UnityEngine.Engine.PrefabRoot)
				UnityEngine.Object.DestroyImmediate(root);
	}

	public static string NewDataFolder()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	static string ExamplePath()
	{
		// tests/bin/<Configuration>/<tfm>/ -> example/bin/<Configuration>/<tfm>/Example.dll
		DirectoryInfo tfm = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
		DirectoryInfo config = tfm.Parent;
		string root = config.Parent.Parent.Parent.FullName;
		return Path.Combine(root, "example", "bin", config.Name, tfm.Name, "Example.dll");
	}

	/// <summary>Plays the commands, one a line, in SCENE and returns everything printed.</summary>
	public static string Play(string dataFolder, string commands, string scene = "Menu")
	{
		ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + ExamplePath() + "\" " + scene)
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
		};
		info.Environment["GAME_DATA_PATH"] = dataFolder;
		using (Process p = Process.Start(info))
		{
			p.StandardInput.Write(commands.Replace("\r", ""));
			p.StandardInput.Close();
			System.Threading.Tasks.Task<string> err = p.StandardError.ReadToEndAsync();
			string output = p.StandardOutput.ReadToEnd();
			Assert.True(p.WaitForExit(300000), "the start did not end");
			return output + err.Result;
		}
	}
}
