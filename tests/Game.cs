using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Stubs;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh device and fresh game statics for each test, as a new install would have.</summary>
public abstract class GameTest : IDisposable
{
	protected readonly string Device = Path.Combine(Path.GetTempPath(), "trafficrace-tests", Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("STUBS_WEB", null);
		Engine.Reset(Device);
		Engine.Platform = RuntimePlatform.LinuxPlayer;
		ResetStatics();
	}

	static readonly Dictionary<FieldInfo, object> initial = new[] { typeof(GameGlobals), typeof(Achievements) }
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
		.Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => f.GetValue(null));

	/// <summary>The game's statics as at start; lists are made anew.</summary>
	static void ResetStatics()
	{
		foreach (var pair in initial)
			pair.Key.SetValue(null, pair.Value is string || pair.Value is ValueType || pair.Value == null ? pair.Value : Activator.CreateInstance(pair.Value.GetType()));
	}

	/// <summary>The same device after the game is closed and opened again.</summary>
	protected void Restart()
	{
		PlayerPrefs.Save();
		Engine.Reset(Device);
		ResetStatics();
	}

	public virtual void Dispose()
	{
		if (Directory.Exists(Device)) Directory.Delete(Device, true);
	}
}

/// <summary>A scene played through the host example's own builders and commands, stepped with a fixed time step.</summary>
public abstract class HostTest : GameTest
{
	protected Host host;

	/// <summary>Opens the game at that scene on this device, with what the test stored beforehand.</summary>
	protected void Start(string scene)
	{
		PlayerPrefs.Save();
		host = new Host(Device, scene);
	}

	protected string Play(params string[] commands) => string.Concat(commands.Select(c => host.Execute(c)));

	protected static GameObject Active(string path) => Host.Find(path);

	/// <summary>Exceptions and missing receivers logged by the frame loop.</summary>
	protected static string[] Faults => Engine.Errors.Where(e => e.Contains("Exception") || e.Contains("no receiver") || e.Contains("not found")).ToArray();
}
