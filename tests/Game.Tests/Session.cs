// Test helper: the start program's host driven in-process, with its printed output captured.
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Session : System.IDisposable
{
	protected readonly StringWriter Output = new StringWriter();

	protected Session(bool testMode = true)
	{
		Engine.Out = Output;
		Host.Start(testMode);
	}

	/// <summary>From the map, plays level n; refills are seeded after the map, which seeds from the clock.</summary>
	protected string Level(int n, float wait = 6)
	{
		string o = Run("wait 4", "click level_" + n, "wait 1");
		UnityEngine.Random.InitState(n);
		return o + Run("click Play", "wait " + wait.ToString(System.Globalization.CultureInfo.InvariantCulture));
	}

	/// <summary>A script's exception or a bad command prints an error line: the test fails.</summary>
	public void Dispose()
	{
		Assert.DoesNotMatch("(?m)^error:", Output.ToString());
	}

	/// <summary>Runs the commands and returns what they printed.</summary>
	protected string Run(params string[] commands)
	{
		int from = Output.GetStringBuilder().Length;
		foreach (string c in commands) Host.Execute(c);
		return Output.ToString().Substring(from);
	}
}
