// Test helper: the start program's host driven in-process, with its printed output captured.
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Session
{
	protected readonly StringWriter Output = new StringWriter();

	protected Session(bool testMode = true)
	{
		Engine.Out = Output;
		Host.Start(testMode);
	}

	/// <summary>Runs the commands and returns what they printed.</summary>
	protected string Run(params string[] commands)
	{
		int from = Output.GetStringBuilder().Length;
		foreach (string c in commands) Host.Execute(c);
		return Output.ToString().Substring(from);
	}
}
