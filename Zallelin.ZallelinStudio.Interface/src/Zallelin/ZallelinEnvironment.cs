/*
 * Finds the demo folder by searching the application's base directory path, and builds the
 * resource folder path beneath it.
 */
using System;
using System.IO;

namespace Zallelin
{
	public static class ZallelinEnvironment
	{
		public static string GetDemoRoot()
		{
			var path = AppDomain.CurrentDomain.BaseDirectory;
			var needle = @"Zallelin.Demo";
			// The folder name must have separators on both sides and case is ignored; for
			// C:\src\zallelin.demo\bin\ the index is 6, giving C:\src\Zallelin.Demo.
			var demoIdx = path.IndexOf(Path.DirectorySeparatorChar + needle + Path.DirectorySeparatorChar, StringComparison.InvariantCultureIgnoreCase);
			if (demoIdx == -1)
			{
				throw new DirectoryNotFoundException();
			}
			var path2 = path.Substring(0, demoIdx);
			var result = Path.Combine(path2, needle);
			return result;
		}

		public static string GetResourcePath()
		{
			return Path.Combine(GetDemoRoot(), "Zallelin.Resources");
		}
	}
}
