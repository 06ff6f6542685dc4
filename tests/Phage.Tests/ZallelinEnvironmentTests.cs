/*
 * Checks that ZallelinEnvironment finds a Zallelin.Demo directory above the application base: one
 * test builds such a tree under the temp path and runs the lookup in a fresh AppDomain; the other
 * expects DirectoryNotFoundException without one.
 */
using System;
using System.IO;
using Xunit;
using Zallelin;

namespace Phage.Tests
{
	public class ZallelinEnvironmentTests
	{
		/// <summary>
		/// Runs inside the created domain, so its results reach the caller only through SetData and
		/// GetData.
		/// </summary>
		private static void FindDemoRoot()
		{
			AppDomain.CurrentDomain.SetData("root", ZallelinEnvironment.GetDemoRoot());
			AppDomain.CurrentDomain.SetData("resources", ZallelinEnvironment.GetResourcePath());
		}

		[Fact]
		public void FindsTheDemoRootAboveTheBaseDirectory()
		{
			string root = Path.Combine(Path.GetTempPath(), "Zallelin.Demo");
			string baseDirectory = Path.Combine(root, "Phage", "bin");
			Directory.CreateDirectory(baseDirectory);
			// Both assemblies are copied so the new domain can load the callback's code from its
			// own base directory.
			foreach (var assembly in new[] { typeof(ZallelinEnvironmentTests).Assembly, typeof(ZallelinEnvironment).Assembly })
				File.Copy(assembly.Location, Path.Combine(baseDirectory, Path.GetFileName(assembly.Location)), true);
			var domain = AppDomain.CreateDomain("demo", null, new AppDomainSetup { ApplicationBase = baseDirectory });

			domain.DoCallBack(FindDemoRoot);

			Assert.Equal(root, domain.GetData("root"));
			Assert.Equal(Path.Combine(root, "Zallelin.Resources"), domain.GetData("resources"));
			AppDomain.Unload(domain);
		}

		[Fact]
		public void ThrowsWhereNoDemoRootIsAboveTheBaseDirectory()
		{
			Assert.Throws<DirectoryNotFoundException>(() => ZallelinEnvironment.GetDemoRoot());
		}
	}
}
