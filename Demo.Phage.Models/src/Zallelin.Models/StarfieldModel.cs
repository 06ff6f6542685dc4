/*
 * Fills 10,000 white particles of point size 10 at seeded random positions and draws any
 * contiguous run of them from the vertex buffer as a point list. Because the seed is fixed, the
 * star layout comes out identical on every run.
 */
using System;

using Color = System.Drawing.Color;
using SlimDX;
using SlimDX.Direct3D9;
using System.Runtime.InteropServices;

namespace Zallelin.Models
{
    public class StarfieldModel : ZallelinModel<ParticleVertex>
    {
        public StarfieldModel() : base()
        {
            Vertices = new ParticleVertex[10000];

            // Create our random function
            System.Random random = new System.Random(1415926535);

            for (int i = 0; i < Vertices.Length; i++)
            {
                // X and Z fall in [-1, 1) and Y in [0, 1), then they are scaled to a slab 60 wide,
                // 1600 tall and 10 deep. For example, NextDouble 0.75 gives X 0.5 and a final X of
                // 15.
                float X = 2.0f * (float)random.NextDouble() - 1.0f;
                float Y = 1.0f * (float)random.NextDouble();
                float Z = 2.0f * (float)random.NextDouble() - 1.0f;

                Vertices[i] = new ParticleVertex()
                {
                    Pos0 = new Vector3() { 
                        X = 30.0f * X, 
                        Y = 1600.0f * Y, 
                        Z = 5.0f * Z
                    },

                    Color0 = Color.White.ToArgb(),
                    PointSize = 10.0f
                };
            }
        }

        public override void DrawPrimitivesFromVertexBuffer(Device device, short streamID, int vertexIndex, int vertexCount)
        {
            device.SetStreamSource(streamID, VertexBuffer, 0, Marshal.SizeOf(typeof(ParticleVertex)));
            device.VertexFormat = new ParticleVertex().CreateVertexFormat();
            using (var declaration = new ParticleVertex().CreateVertexDeclaration(device, streamID))
            {
                device.VertexDeclaration = declaration;
                // Unlike SphereModel's triangle lists, the primitive count here equals
                // vertexCount, one point per vertex.
                device.DrawPrimitives(PrimitiveType.PointList, vertexIndex, vertexCount);
            }
        }
    }
}
