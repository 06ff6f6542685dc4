/*
 * Creates and owns the Direct3D 9 device the demo draws with, and loads textures and shaders from
 * resources embedded in an assembly. Constructing an Engine makes it the static Instance. Init
 * must run before Device is used, and Dispose releases the device and then the Direct3D object
 * that created it. Texture and shader loading both find their resource through OpenResourceStream.
 * Shaders are compiled from HLSL source at load time for shader model 3.0.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SlimDX;
using SlimDX.Direct3D9;
using Zallelin.ZallelinStudio.Interface;

namespace Zallelin.Tool.DemoEngine
{
    public class Engine : IDemoEngine, IDisposable
    {
        private Direct3D direct3D;

        public Engine()
        {
            // Each new Engine replaces the previous one, so Instance is always the most recently
            // constructed engine.
            Instance = this;
        }

        public static Engine Instance { get; private set; }

        public Device Device { get; set; }

        public int FrameIndex { get; set; }

        public Matrix MainViewMatrix { get; set; }

        public Matrix MainProjectionMatrix { get; set; }

        public void Init(Form form, PresentParameters presentParameters)
        {
            direct3D = new Direct3D();
            Device = new Device(direct3D, 0, DeviceType.Hardware, form.Handle, CreateFlags.HardwareVertexProcessing, presentParameters);
        }

        public static Stream OpenResourceStream(Assembly assembly, string name)
        {
            // Manifest names carry namespace and folder prefixes, so "bg.jpg" matches "A.B.bg.jpg"
            // but not "A.Bbg.jpg"; if several names match, the first in manifest order wins.
            string resourceName = assembly.GetManifestResourceNames()
                .FirstOrDefault(n => n == name || n.EndsWith("." + name));
            if (resourceName == null)
            {
                throw new FileNotFoundException("No embedded resource " + name + " in " + assembly.GetName().Name, name);
            }
            return assembly.GetManifestResourceStream(resourceName);
        }

        public static Texture LoadTexture(Device device, Assembly assembly, string name)
        {
            using (var stream = OpenResourceStream(assembly, name))
                return Texture.FromStream(device, stream);
        }

        public static PixelShader LoadAndCompileResourcePixelShader(Device device, Assembly assembly, string file, string entryPoint)
        {
            return new PixelShader(device, CompileResource(assembly, file, entryPoint, "ps_3_0"));
        }

        public static VertexShader LoadAndCompileResourceVertexShader(Device device, Assembly assembly, string file, string entryPoint)
        {
            return new VertexShader(device, CompileResource(assembly, file, entryPoint, "vs_3_0"));
        }

        private static ShaderBytecode CompileResource(Assembly assembly, string file, string entryPoint, string profile)
        {
            // The whole resource is read as text and compiled in one step, so a compile error
            // comes out as the exception thrown by ShaderBytecode.Compile.
            using (var reader = new StreamReader(OpenResourceStream(assembly, file)))
                return ShaderBytecode.Compile(reader.ReadToEnd(), entryPoint, profile, ShaderFlags.None);
        }

        public void Dispose()
        {
            // Init must have run, because Device and direct3D stay null until it does.
            Device.Dispose();
            direct3D.Dispose();
        }
    }
}
