/*
 * Exercises the engine's resource loading and the demo's models and helpers. Results are checked
 * through the device's primitive and vertex-declaration counters, through vertex buffer contents,
 * and through plain values.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using SlimDX;
using SlimDX.Direct3D9;
using SlimDX.Windows;
using Xunit;
using Zallelin;
using Zallelin.Demo.Phage;
using Zallelin.Models;
using Zallelin.Tool.DemoEngine;

namespace Phage.Tests
{
	public class EngineTests
	{
		private static Engine StartEngine()
		{
			var engine = new Engine();
			// A 64 by 48 windowed back buffer; the form is never shown.
			engine.Init(new RenderForm(), new PresentParameters { BackBufferWidth = 64, BackBufferHeight = 48, Windowed = true });
			return engine;
		}

		[Fact]
		public void LoadsTexturesAndShadersFromEmbeddedResources()
		{
			using (var engine = StartEngine())
			{
				var texture = Engine.LoadTexture(engine.Device, typeof(Demo).Assembly, "bg.jpg");
				var pixelShader = Engine.LoadAndCompileResourcePixelShader(engine.Device, typeof(Demo).Assembly, "ps.hlsl", "vblur");
				var vertexShader = Engine.LoadAndCompileResourceVertexShader(engine.Device, typeof(ParticleModel).Assembly, "particle.hlsl", "vs_main");
				var plane = new TexturePlane(engine.Device, texture, -1, -1, 2, 2);
				plane.TransformTexture(Matrix.RotationZ(1));
				plane.Render();

				Assert.NotNull(pixelShader);
				Assert.NotNull(vertexShader);
				// The plane's strip of two triangles is the only drawing in this test, so exactly
				// 2 primitives are counted.
				Assert.Equal(2, engine.Device.PrimitivesDrawn);
				// The collection setting in LifeTests turns off parallel runs, so no other test
				// can construct an Engine in between and replace Instance.
				Assert.Same(engine, Engine.Instance);
			}
		}

		[Fact]
		public void OpenResourceStreamFailsForAMissingName()
		{
			// Neither the exact name nor a name ending in ".missing.png" exists, so the lookup
			// throws, and the message includes the name.
			var error = Assert.Throws<FileNotFoundException>(() => Engine.OpenResourceStream(typeof(Demo).Assembly, "missing.png"));
			Assert.Contains("missing.png", error.Message);
		}

		[Fact]
		public void ModelsAreWrittenToVertexBuffersAndDrawn()
		{
			using (var engine = StartEngine())
			{
				var device = engine.Device;
				var life = new LifeModel(-31, 0, 0, .9f, .9f, .1f, Enumerable.Repeat(Color.Blue, 6).ToArray());
				var catwalk = new CatwalkModel();
				var particles = new ParticleModel(5000, "Particles.Images.0.bmp");
				var starfield = new StarfieldModel();
				var sphere = new SphereModel(0);
				life.WriteDataToVertexBuffer(device);
				catwalk.WriteDataToVertexBuffer(device);
				particles.WriteDataToVertexBuffer(device);
				starfield.WriteDataToVertexBuffer(device);
				sphere.WriteDataToVertexBuffer(device);

				life.DrawPrimitivesFromVertexBuffer(device);
				catwalk.DrawPrimitivesFromVertexBuffer(device);
				particles.DrawPrimitivesFromVertexBuffer(device);
				starfield.DrawPrimitivesFromVertexBuffer(device);
				sphere.DrawPrimitivesFromVertexBuffer(device, 0);

				// In draw order: 63*63*12 = 47628, 200*8*12 = 19200, then 5000, 10000 and 1, for a
				// total of 81829.
				Assert.Equal(63 * 63 * 12 + 200 * 8 * 12 + 5000 + 10000 + 1, device.PrimitivesDrawn);
				// Every vertex declaration created while drawing must have been disposed again.
				Assert.Equal(0, device.LiveVertexDeclarations);
				// Reads the first three 24-byte sphere vertices as 18 ints; ints 5, 11 and 17 are
				// the last four bytes of each vertex and must hold black as ARGB.
				var sphereData = sphere.VertexBuffer.Lock(0, 3 * 24, LockFlags.None).ReadRange<int>(3 * 6);
				Assert.Equal(Enumerable.Repeat(Color.Black.ToArgb(), 3), new[] { sphereData[5], sphereData[11], sphereData[17] });
				Assert.All(particles.Vertices, v => Assert.Equal(v.Pos0, v.Pos1));
			}
		}

		[Fact]
		public void TunnelCurveStartsWhereTheTunnelIsPlaced()
		{
			var tunnel = new TunnelModel(Enumerable.Repeat(Color.Blue, 6).ToArray());
			tunnel.Matrix = Matrix.Translation(0, 263, 0);

			// At the tunnel's own y of 263 the curve gives back the translation itself; 10 units
			// further on, x and z follow the sine expressions below.
			var start = tunnel.MainCurve(263);
			var further = tunnel.MainCurve(273);

			Assert.Equal(new Vector3(0, 263, 0), start);
			Assert.Equal(20 * System.Math.Sin(0.7) * System.Math.Cos(0.1), further.X, 4);
			Assert.Equal(10 * System.Math.Sin(0.5), further.Z, 4);
		}

		[Fact]
		public void TransformInfoAimsParticlesAtTheBitmapsPixels()
		{
			// A blank 2 by 2 bitmap is written to the temp folder for TransformInfo to read.
			string path = Path.Combine(Path.GetTempPath(), "transform-info.bmp");
			using (var bitmap = new Bitmap(2, 2))
				bitmap.Save(path);

			var info = new TransformInfo(10, 20, 30, path);

			// One particle per pixel, with destinations at x and y in {-1, 0} and z -3, listed
			// with x varying fastest.
			Assert.Equal(new[] { new Vector3(-1, -1, -3), new Vector3(0, -1, -3), new Vector3(-1, 0, -3), new Vector3(0, 0, -3) },
				info.ParticlesList.Select(p => p.Destination));

			var particle = info.ParticlesList[0];
			// SetNewDestination is non-public, so it is invoked by reflection; afterwards the old
			// destination has become StartPos.
			typeof(Particle).GetMethod("SetNewDestination", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(particle, null);
			Assert.Equal(new Vector3(-1, -1, -3), particle.StartPos);
			Assert.Equal(new Vector3(-1.25f, -1, -.2f), particle.Destination);
		}

		[Fact]
		public void TimeFrameFollowsTheEnginesFrameIndex()
		{
			var engine = new Engine();
			// LastTime is static, so it is reset before the two frames are built.
			TimeFrame.LastTime = 0;
			var intro = new TimeFrame(5);
			var verse = new TimeFrame(15);

			engine.FrameIndex = 600;

			Assert.Equal(2, intro.Lerp, 4);
			Assert.Equal(.5, verse.Lerp, 4);
		}
	}
}
