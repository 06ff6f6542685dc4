/*
 * Sets up and runs the demo. Run shows a start message, builds the 1024×768 window and Direct3D
 * present parameters, opens the audio engine, and loads the music, textures and shaders from
 * embedded resources. It then starts playback and the stopwatch, seeds the Conway grid and builds
 * the scene models. Each model is translated along Y by the running sum of the earlier models'
 * depths, the same sums RenderFrame uses to place its cameras. Finally MessagePump.Run calls
 * RenderFrame until the form closes, after which the using blocks dispose the engine and the
 * audio.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using Zallelin.Effect.Conway;
using Zallelin.Loader.Px;
using Zallelin.Models;
using Zallelin.Models.PhageBricks;
using Zallelin.Tool.DemoEngine;
using SlimDX;
using SlimDX.Direct3D9;
using SlimDX.Windows;
using Camera = Zallelin.Tool.DemoEngine.Camera;
using Vertex = Zallelin.Models.PhageBricks.Vertex;

namespace Zallelin.Demo.Phage
{
    public partial class Demo
    {
        private void ShowMessage(string message)
        {
        }

        public RenderForm MainForm { get; set; }
        public Engine Engine { get; set; }
        /// <summary>
        /// This flag chooses fullscreen at 60 Hz or a window. The timing title in RenderFrame is
        /// shown only when windowed.
        /// </summary>
        public bool useFullScreen = true;
        public bool useSketch = true;
        public bool showMirror = true;
        public bool showLifeCubes = true;
        /// <summary>
        /// This is the starting frame. Playback is seeked to frameOffset/60 seconds, and the same
        /// offset is added to stopwatch time.
        /// </summary>
        public int frameOffset = 0;

        private SphereModel sphere;
        private LifeModel life;
        private CatwalkModel catwalk;
        private ParticleModel[] particles;
        private ParticleModel sun;
        private TunnelModel tunnel;
        private StarfieldModel starfield;
        private CatwalkModel catwalk2;
        private LifeModel life2;

        /// <summary>
        /// Multisampled offscreen target for the 3D scene, resolved into renderTexture each frame.
        /// </summary>
        Surface renderSurface;

        Texture renderTexture;
        TexturePlane renderPlane;

        Texture bgTexture;
        TexturePlane bgPlane;

        Size size;

        PixelShader grayFill;

        VertexShader cel2Shader;
        VertexShader passThroughShader;
        VertexShader particleShader;
        VertexShader flipShader;

        /// <summary>
        /// Float texture of Life.WIDTH × Life.HEIGHT, refilled from the Conway grid and read by
        /// flipShader.
        /// </summary>
        Texture lifeTable;
        Life conway;

        PixelShader hblur;
        PixelShader vblur;
        PixelShader radialShader;

        Texture particleTexture;

        float aspect;

        private float tempRot;

        int FrameCount = 10800;

        float bpm = 268f;
        /// <summary>
        /// Beats per frame at 60 frames per second, set in Run.
        /// </summary>
        float bpf;

        public bool exit = false;
        public IAudioEngine _audioEngine;
        public bool _beatPulse;

        /// <summary>
        /// Beat number as of the last rendered frame. It drives Conway ticking and the radial blur.
        /// </summary>
        int beatLerp = 0;

        float bpfOffset = 0f;

        /// <summary>
        /// Kept across frames so the blur can fade gradually between beat pulses.
        /// </summary>
        float radialBlurDecay;
        float tunnelPulse;

        Stopwatch w;
        DateTime t0;

        Thread[] threads;

        public void Run()
        {
            System.Windows.Forms.MessageBox.Show("Run Phage by Zallelin - Party version (1024x768)");
            MainForm = new RenderForm
                        {
                            Text = "Phage by ZALLELIN"
                        };
            // Both branches give 1024×768. The assignment's value is also kept in size, which
            // sizes the back buffer and the render targets.
            size = useFullScreen ? (MainForm.ClientSize = new Size(1024, 768)) : (MainForm.ClientSize = new Size(1024, 768));
            var par = new PresentParameters
            {
                BackBufferCount = 1,
                BackBufferFormat = Format.A8R8G8B8,
                BackBufferHeight = size.Height,
                BackBufferWidth = size.Width,
                FullScreenRefreshRateInHertz = useFullScreen ? 60 : 0,
                PresentationInterval = PresentInterval.One,
                SwapEffect = SwapEffect.Discard,
                Windowed = !useFullScreen,
                Multisample = MultisampleType.NonMaskable,
                MultisampleQuality = 4
            };

            // 268 / 60 / 60 ≈ 0.0744 beats per frame, about 13.4 frames per beat.
            bpf = bpm / 60 / 60;

            aspect = (float)size.Width / size.Height;

            MainForm.MouseClick += new System.Windows.Forms.MouseEventHandler(form_MouseClick);

            // The using blocks dispose the engine and the audio once MessagePump.Run returns.
            using (Engine = new Engine())
            using (_audioEngine = AudioEngine.CreateAudioEngine(AudioEngine.AudioLibraries.OpenALRaw))
            {

                _audioEngine.Init();
                Engine.Init(MainForm, par);
                // Rendering starts at frameOffset, matching the audio seek below.
                Engine.FrameIndex = frameOffset;

                using (var stream = Engine.OpenResourceStream(typeof(Program).Assembly, "Composer - Phage.mp3"))
                {
                    _audioEngine.Load(stream);

                    bgTexture = Engine.LoadTexture(Engine.Device, typeof(Program).Assembly, "bg.jpg");
                    bgPlane = new TexturePlane(Engine.Device, bgTexture, -1, -1, 2, 2);

                    // The render target uses the back buffer's multisample settings, so it must be
                    // resolved with StretchRectangle before it can be sampled.
                    renderSurface = Surface.CreateRenderTarget(Engine.Device, size.Width, size.Height, Format.A8R8G8B8, par.Multisample, par.MultisampleQuality, false);
                    renderTexture = new Texture(Engine.Device, size.Width, size.Height, 0, Usage.RenderTarget, Format.A8R8G8B8, Pool.Default);
                    renderPlane = new TexturePlane(Engine.Device, renderTexture, -1, -1, 2, 2);

                    grayFill = Engine.LoadAndCompileResourcePixelShader(Engine.Device, typeof(Program).Assembly, "gray.hlsl", "ps_main");

                    lifeTable = new Texture(Engine.Device, Life.WIDTH, Life.HEIGHT, 1, Usage.RenderTarget, Format.A32B32G32R32F, Pool.Default);

                    hblur = Engine.LoadAndCompileResourcePixelShader(Engine.Device, typeof(Program).Assembly, "ps.hlsl", "hblur");
                    vblur = Engine.LoadAndCompileResourcePixelShader(Engine.Device, typeof(Program).Assembly, "ps.hlsl", "vblur");
                    radialShader = Engine.LoadAndCompileResourcePixelShader(Engine.Device, typeof(Program).Assembly, "radial.hlsl", "radial");

                    cel2Shader = Engine.LoadAndCompileResourceVertexShader(Engine.Device, typeof(Program).Assembly, "cel2.hlsl", "vs_main");
                    flipShader = Engine.LoadAndCompileResourceVertexShader(Engine.Device, typeof(Program).Assembly, "flipside.hlsl", "vs_main");
                    particleShader = Engine.LoadAndCompileResourceVertexShader(Engine.Device, typeof(ParticleModel).Assembly, "particle.hlsl", "vs_main");
                    particleTexture = Engine.LoadTexture(Engine.Device, typeof(ParticleModel).Assembly, @"Particles.Images.particle.png");
                    passThroughShader = Engine.LoadAndCompileResourceVertexShader(Engine.Device, typeof(Program).Assembly, "passthru.hlsl", "vs_main");
                    
                    // One black frame is shown while the rest of the loading runs.
                    Engine.Device.Clear(ClearFlags.Target | ClearFlags.ZBuffer, Color.Black, 1.0f, 0);
                    Engine.Device.Present();

                    // The audio starts and is seeked before the stopwatch. Model building below
                    // therefore counts toward elapsed time.
                    _audioEngine.StartPlaying(false);
                    _audioEngine.PlayPosition = (frameOffset / 60.0);

                    w = Stopwatch.StartNew();
                    t0 = DateTime.Now;

                    // The grid is advanced twice before the first frame is drawn.
                    conway = new Life();
                    conway.Init();
                    conway.Tick();
                    conway.Tick();

                    life = new LifeModel(-31, 0, 0, .9f, .9f, .1f, new Color[] {
                        Color.FromArgb(0, 32, 64),
                        Color.FromArgb(120, 150, 235),
                        Color.FromArgb(120, 150, 235),
                        Color.FromArgb(120, 150, 235),
                        Color.FromArgb(120, 150, 235),
                        Color.FromArgb(120, 150, 235),
                    });
                    life.WriteDataToVertexBuffer(Engine.Device);

                    catwalk = new CatwalkModel();
                    catwalk.WriteDataToVertexBuffer(Engine.Device);
                    // The catwalk begins where the life model ends along Y.
                    catwalk.Matrix = Matrix.Translation(0, life.Depth, 0);

                    // Five particle models are built from images 0–4, all with the same 5000
                    // argument.
                    particles = Enumerable
                        .Range(0, 5)
                        .Select(i => String.Format("Particles.Images.{0}.bmp", i))
                        .Select(path => new ParticleModel(5000, path))
                        .ToArray();

                    for (int i = 0; i < particles.Length; i++)
                    {
                        // Particles are spread evenly across the catwalk from Y = 70. For example,
                        // a depth of 100 gives step 20 and Y = 70, 90, …, 150.
                        float step = catwalk.Depth / particles.Length;

                        particles[i].WriteDataToVertexBuffer(Engine.Device);
                        particles[i].Matrix = Matrix.Scaling(8, 30, -10) * Matrix.Translation(0, 70 + i * step, 0);
                    }

                    tunnel = new TunnelModel(new Color[] {
                        Color.FromArgb(0, 32, 64),
                        Color.FromArgb(120, 150, 235),
                        Color.FromArgb(120, 150, 235),
                        Color.FromArgb(0, 32, 64),
                        Color.FromArgb(120, 150, 235),
                        Color.FromArgb(120, 150, 235),
                    });
                    tunnel.WriteDataToVertexBuffer(Engine.Device);
                    // The tunnel follows the catwalk. RenderFrame's tw1 starts its flight from the
                    // same sum.
                    tunnel.Matrix = Matrix.Translation(0, life.Depth + catwalk.Depth, 0);

                    catwalk2 = new CatwalkModel(800);
                    catwalk2.WriteDataToVertexBuffer(Engine.Device);
                    // catwalk2 follows the tunnel. c2 in RenderFrame rides from this offset.
                    catwalk2.Matrix = Matrix.Translation(0, life.Depth + catwalk.Depth + tunnel.Depth, 0);

                    sun = new ParticleModel(10000, @"Particles.Images.sun.bmp");
                    sun.WriteDataToVertexBuffer(Engine.Device);

                    starfield = new StarfieldModel();
                    starfield.WriteDataToVertexBuffer(Engine.Device);
                    // The starfield shares catwalk2's starting offset.
                    starfield.Matrix = Matrix.Translation(0, life.Depth + catwalk.Depth + tunnel.Depth, 0);

                    life2 = new LifeModel(-32, 0, 0, .7f, .7f, .1f, new Color[] {
                        Color.FromArgb(0, 32, 64),
                        Color.FromArgb(100, 130, 205),
                        Color.FromArgb(100, 130, 205),
                        Color.FromArgb(120, 150, 235),
                        Color.FromArgb(100, 130, 205),
                        Color.FromArgb(100, 130, 205),
                    });
                    life2.WriteDataToVertexBuffer(Engine.Device);
                    // life2 sits after catwalk2, and c3 orbits its centre.
                    life2.Matrix = Matrix.Translation(0, life.Depth + catwalk.Depth + tunnel.Depth + catwalk2.Depth, 0);

                    // RenderFrame is called repeatedly until MainForm closes, either by a click or
                    // when the last segment ends.
                    MessagePump.Run(MainForm, RenderFrame);
                }
            }
        }
    }
}
