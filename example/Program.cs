using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

// The host example: starts at the scene named on the command line (default Intro), runs frames at
// real-time pace, and reads one command a line from standard input (see README.md).
var host = new Host(Stubs.Engine.DeviceFolder, args.Length > 0 ? args[0] : "Intro") { RealTime = true };
var lines = new BlockingCollection<string>();
new Thread(() =>
{
	string line;
	while ((line = Console.ReadLine()) != null) lines.Add(line);
	lines.CompleteAdding();
}) { IsBackground = true }.Start();

while (!lines.IsCompleted)
{
	if (lines.TryTake(out string line))
	{
		if (line.Trim() == "quit") break;
		string output = host.Execute(line);
		if (output.Length > 0) Console.WriteLine(output.TrimEnd('\n'));
	}
	else host.Step();
}
PlayerPrefs.Save();
