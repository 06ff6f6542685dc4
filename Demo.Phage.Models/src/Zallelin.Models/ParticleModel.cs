/*
 * Loads a bitmap resource and turns it into a point cloud. Each point carries a random position
 * and a target taken from a non-white pixel, both centred on the origin in X and Z, so a shader
 * can move points between scatter and picture. The points are drawn as a point list rather than as
 * triangles.
 */
using System;
using System.Linq;
using SlimDX;
using SlimDX.Direct3D9;
using System.Drawing;
using Zallelin.Tool.DemoEngine;

using Zallelin.Models.PhageBricks;
using System.Runtime.InteropServices;

namespace Zallelin.Models
{
    /// <summary>
    /// Sequential, pack-1 layout gives offsets 0, 12, 24, 28 and 32 for a 36-byte stride, matching
    /// the declaration below.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ParticleVertex : IVertex
    {
        public Vector3 Pos0;
        public Vector3 Pos1;

        public float PointSize;

        public int Color0;
        public int Color1;

        #region IVertex Members

        /// <summary>
        /// These flags name one position, the point size and one color, so they do not cover Pos1
        /// or Color1. The declaration from CreateVertexElements describes both, as position and
        /// color usage index 1.
        /// </summary>
        public VertexFormat CreateVertexFormat()
        {
            return VertexFormat.Position |
                VertexFormat.PointSize |
                VertexFormat.Diffuse;
        }

        public VertexDeclaration CreateVertexDeclaration(Device device, short streamID)
        {
            VertexElement[] elements = CreateVertexElements(device, streamID);

            VertexDeclaration declaration = new VertexDeclaration(device, elements);
            return declaration;
        }

        public VertexElement[] CreateVertexElements(Device device, short streamID)
        {
            VertexElement[] elements = new[] { 
						new VertexElement(streamID, 00, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Position, 0),
						new VertexElement(streamID, 12, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Position, 1),
						new VertexElement(streamID, 24, DeclarationType.Float1, DeclarationMethod.Default, DeclarationUsage.PointSize, 0),
						new VertexElement(streamID, 28, DeclarationType.Color, DeclarationMethod.Default, DeclarationUsage.Color, 0),
						new VertexElement(streamID, 32, DeclarationType.Color, DeclarationMethod.Default, DeclarationUsage.Color, 1),
						VertexElement.VertexDeclarationEnd
					};

            return elements;
        }
        #endregion
    }

    public class ParticleModel : ZallelinModel<ParticleVertex>
    {
        public ParticleModel(int particleCount, string resourcePath)
        {
            Init(particleCount, resourcePath);
        }

        void Init(int particleCount, string resourcePath)
        {
            Random r = new Random(1415926535);

            // The LINQ queries run lazily. The ToArray calls must stay inside this block so that
            // the pixels are read before the bitmap and stream are disposed.
            using (var stream = Engine.OpenResourceStream(this.GetType().Assembly, resourcePath))
            using (var bitmap = (Bitmap)Image.FromStream(stream))
            {
                var randomPos = Enumerable.Range(0, particleCount)
                    .Select(i => new Vector3()
                    {
                        X = (float)r.NextDouble(),
                        Y = (float)r.NextDouble(),
                        Z = (float)r.NextDouble()
                    }).ToArray();

                // Pixels are scanned row by row. A pixel is kept unless its brightness is exactly
                // 1, which in System.Drawing means pure white, and a kept pixel maps to (x /
                // width, 0, y / height).
                var pixelPos = (from y in Enumerable.Range(0, bitmap.Height)
                                from x in Enumerable.Range(0, bitmap.Width)
                                select new Point(x, y))
                                .Where((p) => bitmap.GetPixel(p.X, p.Y).GetBrightness() != 1.0f)
                                .Select((p) => new Vector3((float)p.X / bitmap.Width, 0, (float)p.Y / bitmap.Height))
                                .ToArray();

                // Subtracting (0.5, 0, 0.5) centres both sets; for example, pixel (32, 16) in a 64
                // by 64 image gives (0, 0, -0.25). Particles beyond the number of kept pixels
                // reuse their random position as their target, and extra pixels are dropped.
                this.Vertices = Enumerable.Range(0, particleCount)
                    .Select(i => new ParticleVertex()
                    {
                        Pos0 = randomPos[i] - new Vector3(.5f, 0, .5f),
                        Pos1 = (pixelPos.Length > i ? pixelPos[i] : randomPos[i]) - new Vector3(.5f, 0, .5f),
                        Color0 = 0xA0FFFF,
                        Color1 = 0xA0FFFF,
                        PointSize = 20f
                    }).ToArray();
            }
        }

        /// <summary>
        /// Overrides the triangle-list draw so that vertexCount counts points instead of being
        /// divided by three.
        /// </summary>
        public override void DrawPrimitivesFromVertexBuffer(Device device, short streamID, int vertexIndex, int vertexCount)
        {
            int sizeOfMyVertex = Marshal.SizeOf(typeof(ParticleVertex));

            // Draw vertices
            device.SetStreamSource(streamID, VertexBuffer, 0, sizeOfMyVertex);
            device.VertexFormat = new ParticleVertex().CreateVertexFormat();

            using (var declaration = new ParticleVertex().CreateVertexDeclaration(device, streamID))
            {
                device.VertexDeclaration = declaration;
                device.DrawPrimitives(PrimitiveType.PointList, vertexIndex, vertexCount);
            }
        }
    }
}
