// Stand-in for the game's analytics service, not the service itself: each event is printed and
// nothing is sent.
using System;

public static class metrics
{
	public static void Initialise()
	{
		Console.WriteLine("metrics: initialised");
	}

	public static void LogCustomMetric(string name)
	{
		Console.WriteLine("metrics: " + name);
	}

	public static void LogCustomMetric(string name, string group)
	{
		Console.WriteLine("metrics: " + group + " " + name);
	}

	public static void LogLevelCounterMetric(string name, int level)
	{
		Console.WriteLine("metrics: " + name + " level " + level);
	}

	public static void LogPlay()
	{
		Console.WriteLine("metrics: play");
	}
}
