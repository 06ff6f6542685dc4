// Stand-in for SlimDX.Direct3D9 (SlimDX and Direct3D 9 cannot be had here): a device that draws nothing
// and counts the primitives drawn, the frames presented and the vertex declarations not yet released,
// textures that keep their texels, and a shader compile step that translates nothing but refuses a source without its entry point.
using System;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;

namespace SlimDX.Direct3D9
{
	public enum DeviceType { Hardware }
	public enum CreateFlags { HardwareVertexProcessing }
	public enum Format { A8R8G8B8, A32B32G32R32F }
	public enum Usage { None, RenderTarget }
	public enum Pool { Default, Managed }
	public enum MultisampleType { NonMaskable }
	public enum PresentInterval { One }
	public enum SwapEffect { Discard }
	public enum LockFlags { None }
	public enum ShaderFlags { None }
	[Flags] public enum ClearFlags { Target = 1, ZBuffer = 2 }
	[Flags] public enum VertexFormat { Position = 1, Normal = 2, PointSize = 4, Diffuse = 8, Texture0 = 16 }
	public enum RenderState
	{
		ZEnable, ZWriteEnable, FillMode, CullMode, Lighting, AlphaBlendEnable, SourceBlend, DestinationBlend,
		AntialiasedLineEnable, PointSpriteEnable, PointScaleEnable, PointScaleA
	}
	public enum TransformState { World, View, Projection }
	public enum Blend { One, SourceAlpha, InverseSourceAlpha }
	public enum Cull { Counterclockwise }
	public enum FillMode { Solid }
	public enum PrimitiveType { PointList, TriangleList, TriangleStrip }
	public enum TextureFilter { None }
	public enum DeclarationType { Float1, Float2, Float3, Color }
	public enum DeclarationMethod { Default }
	public enum DeclarationUsage { Position, Normal, PointSize, TextureCoordinate, Color }

	public delegate Color4 Fill2DCallback(Vector2 coordinate, Vector2 texelSize);

	public class Direct3D : IDisposable
	{
		public void Dispose()
		{
		}
	}

	public class PresentParameters
	{
		public int BackBufferCount { get; set; }
		public Format BackBufferFormat { get; set; }
		public int BackBufferHeight { get; set; }
		public int BackBufferWidth { get; set; }
		public int FullScreenRefreshRateInHertz { get; set; }
		public PresentInterval PresentationInterval { get; set; }
		public SwapEffect SwapEffect { get; set; }
		public bool Windowed { get; set; }
		public MultisampleType Multisample { get; set; }
		public int MultisampleQuality { get; set; }
	}

	public class Device : IDisposable
	{
		/// <summary>
		/// The arguments are ignored and no Direct3D device is created, so unlike SlimDX's Device
		/// this one cannot fail on a bad adapter or bad present parameters, and none of its state
		/// or draw calls renders anything.
		/// </summary>
		public Device(Direct3D direct3D, int adapter, DeviceType deviceType, IntPtr controlHandle, CreateFlags createFlags, params PresentParameters[] presentParameters)
		{
		}

		/// <summary>
		/// These are not SlimDX members. They total the primitive counts passed to both draw calls,
		/// count Present calls, and count vertex declarations created minus those disposed.
		/// </summary>
		public int PrimitivesDrawn { get; private set; }
		public int FramesPresented { get; private set; }
		public int LiveVertexDeclarations { get; internal set; }

		public VertexFormat VertexFormat { get; set; }
		public VertexDeclaration VertexDeclaration { get; set; }
		public VertexShader VertexShader { get; set; }
		public PixelShader PixelShader { get; set; }

		public void SetRenderState<T>(RenderState state, T value)
		{
		}

		public void SetTransform(TransformState state, Matrix value)
		{
		}

		public void SetTexture(int sampler, Texture texture)
		{
		}

		public void SetStreamSource(int stream, VertexBuffer buffer, int offset, int stride)
		{
		}

		public void SetVertexShaderConstant<T>(int register, T data)
		{
		}

		public void SetPixelShaderConstant<T>(int register, T data)
		{
		}

		public void SetRenderTarget(int index, Surface target)
		{
		}

		/// <summary>
		/// Returns a new, empty Surface on every call, whereas SlimDX returns the device's real
		/// back buffer, so copies and render-target switches here have no effect.
		/// </summary>
		public Surface GetBackBuffer(int swapChain, int backBuffer)
		{
			return new Surface();
		}

		public void StretchRectangle(Surface source, Rectangle sourceRectangle, Surface destination, Rectangle destinationRectangle, TextureFilter filter)
		{
		}

		public void Clear(ClearFlags flags, Color color, float z, int stencil)
		{
		}

		public void BeginScene()
		{
		}

		public void EndScene()
		{
		}

		public void DrawPrimitives(PrimitiveType type, int startVertex, int primitiveCount)
		{
			PrimitivesDrawn += primitiveCount;
		}

		public void DrawUserPrimitives<T>(PrimitiveType type, int primitiveCount, T[] data) where T : struct
		{
			PrimitivesDrawn += primitiveCount;
		}

		public void Present()
		{
			FramesPresented++;
		}

		public void Dispose()
		{
		}
	}

	public class Surface
	{
		public static Surface CreateRenderTarget(Device device, int width, int height, Format format, MultisampleType multisampleType, int multisampleQuality, bool lockable)
		{
			return new Surface();
		}
	}

	public class Texture
	{
		private readonly int width, height;
		private readonly Color4[] texels;

		public Texture(Device device, int width, int height, int levelCount, Usage usage, Format format, Pool pool)
		{
			this.width = width;
			this.height = height;
			texels = new Color4[width * height];
		}

		public static Texture FromStream(Device device, Stream stream)
		{
			using (var bitmap = new Bitmap(stream))
			{
				var texture = new Texture(device, bitmap.Width, bitmap.Height, 1, Usage.None, Format.A8R8G8B8, Pool.Managed);
				texture.Fill((coordinate, texelSize) =>
				{
					var c = bitmap.GetPixel((int)(coordinate.X * bitmap.Width), (int)(coordinate.Y * bitmap.Height));
					return new Color4(c.A / 255f, c.R / 255f, c.G / 255f, c.B / 255f);
				});
				return texture;
			}
		}

		public void Fill(Fill2DCallback callback)
		{
			var texelSize = new Vector2(1f / width, 1f / height);
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					texels[y * width + x] = callback(new Vector2((x + .5f) / width, (y + .5f) / height), texelSize);
				}
			}
		}

		public Surface GetSurfaceLevel(int level)
		{
			return new Surface();
		}
	}

	public class VertexBuffer
	{
		private readonly byte[] data;

		public VertexBuffer(Device device, int sizeInBytes, Usage usage, VertexFormat format, Pool pool)
		{
			data = new byte[sizeInBytes];
		}

		public DataStream Lock(int offset, int size, LockFlags flags)
		{
			return new DataStream(data, offset, size);
		}

		public void Unlock()
		{
		}
	}

	public struct VertexElement
	{
		public static readonly VertexElement VertexDeclarationEnd = new VertexElement();

		public VertexElement(short stream, short offset, DeclarationType type, DeclarationMethod method, DeclarationUsage usage, byte usageIndex)
		{
		}
	}

	public class VertexDeclaration : IDisposable
	{
		private readonly Device device;

		public VertexDeclaration(Device device, VertexElement[] elements)
		{
			this.device = device;
			device.LiveVertexDeclarations++;
		}

		public void Dispose()
		{
			device.LiveVertexDeclarations--;
		}
	}

	public class ShaderBytecode
	{
		public static ShaderBytecode Compile(string shaderSource, string entryPoint, string profile, ShaderFlags flags)
		{
			// This only looks for the entry point name followed by an opening parenthesis; SlimDX
			// compiles the HLSL for the profile, so errors this check misses would throw there.
			if (!Regex.IsMatch(shaderSource, @"\b" + Regex.Escape(entryPoint) + @"\s*\("))
			{
				throw new ArgumentException("error X3501: '" + entryPoint + "': entrypoint not found", "entryPoint");
			}
			return new ShaderBytecode();
		}
	}

	public class PixelShader
	{
		public PixelShader(Device device, ShaderBytecode function)
		{
		}
	}

	public class VertexShader
	{
		public VertexShader(Device device, ShaderBytecode function)
		{
		}
	}
}
