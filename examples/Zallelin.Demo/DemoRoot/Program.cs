/*
 * Prints the demo root and the resource path that ZallelinEnvironment reports, then exits.
 */
using System;

namespace Zallelin.Examples
{
	static class Program
	{
		static void Main()
		{
			Console.WriteLine("Demo root: " + ZallelinEnvironment.GetDemoRoot());
			Console.WriteLine("Resources: " + ZallelinEnvironment.GetResourcePath());
		}
	}
}
