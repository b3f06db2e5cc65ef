// The start program: the engine host. Commands on stdin, one per line (see README.md).
using System;

public static class Program
{
	public static int Main(string[] args)
	{
		Host.Start(Array.IndexOf(args, "--test-mode") >= 0);
		string line;
		while ((line = Console.ReadLine()) != null && Host.Execute(line)) { }
		return 0;
	}
}
