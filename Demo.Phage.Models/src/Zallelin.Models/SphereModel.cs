/*
 * Builds one black triangle from tetrahedron vertices on the unit sphere, copies it into a managed
 * Direct3D 9 vertex buffer and draws it as a triangle list. The constructor fills Vertices, and
 * WriteDataToVertexBuffer must run before either draw method, because both bind VertexBuffer to a
 * stream. Each draw sets both the fixed-function format and a fresh VertexPTC declaration, and
 * disposes that declaration once the draw call returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SlimDX;
using SlimDX.Direct3D9;

using Color = System.Drawing.Color;
using System.Runtime.InteropServices;

namespace Zallelin.Models
{
    public class SphereModel : ZallelinModel<VertexPTC>
    {
        public SphereModel(int lod)
        {
            List<VertexPTC> verts = new List<VertexPTC>();

            verts.AddRange(GenerateTetrahedron(Color.Black));

            Vertices = verts.ToArray();
        }

        /// <summary>
        /// Places one vertex at the north pole and three on a shared latitude ring spaced 2π/3
        /// apart in longitude, then returns only the first three as a single triangle.
        /// </summary>
        private VertexPTC[] GenerateTetrahedron(Color c)
        {
            double phi = -19.471220333;
            // Converts phi from degrees to radians, about -0.3398, so every ring vertex gets Z =
            // sin(node_angle), about -0.333.
            double node_angle = ((Math.PI * phi) / 180.0);
            double longitude = (Math.PI * 2 / 3.0f);
            double lat = 0.0;

            VertexPTC[] verts = new VertexPTC[4];
            verts[0] = new VertexPTC()
            {
                P = Vector3.UnitZ,
                C = c.ToArgb()
            };

            for (int i = 1; i < 4; i++)
            {
                verts[i] = new VertexPTC();
                Vector3 temp = new Vector3();
                // This is spherical-to-Cartesian on the unit sphere, with lat stepping through 0,
                // 2π/3 and 4π/3; vertex 1 therefore lands at (cos node_angle, 0, sin node_angle).
                temp.X = (float)(Math.Cos(lat) * Math.Cos(node_angle));
                temp.Y = (float)(Math.Sin(lat) * Math.Cos(node_angle));
                temp.Z = (float)Math.Sin(node_angle);
                verts[i].P = temp;
                verts[i].C = c.ToArgb();
                lat = lat + longitude;
            }

            VertexPTC[] t = new VertexPTC[3];
            t[0] = verts[0];
            t[1] = verts[1];
            t[2] = verts[2];
            return t;
        }

        public void WriteDataToVertexBuffer(Device device)
        {
            // The size is the marshalled struct size times the vertex count, so writing all of
            // Vertices fills the buffer exactly.
            int vertexBufferSize = Marshal.SizeOf(typeof(VertexPTC)) * Vertices.Length;
            VertexBuffer = new VertexBuffer(device, vertexBufferSize, Usage.None, new VertexPTC().CreateVertexFormat(), Pool.Managed);

            using (DataStream stream = VertexBuffer.Lock(0, vertexBufferSize, 0))
            {
                stream.WriteRange(Vertices);
            }
            VertexBuffer.Unlock();
        }

        public void DrawPrimitivesFromVertexBuffer(Device device, short streamID)
        {
            device.SetStreamSource(streamID, VertexBuffer, 0, Marshal.SizeOf(typeof(VertexPTC)));
            device.VertexFormat = new VertexPTC().CreateVertexFormat();
            using (var declaration = new VertexPTC().CreateVertexDeclaration(device, streamID))
            {
                device.VertexDeclaration = declaration;
                // The primitive count is the vertex count divided by three, and integer division
                // drops any remainder, so three vertices draw one triangle.
                device.DrawPrimitives(PrimitiveType.TriangleList, 0, Vertices.Length / 3);
            }
        }

        public void DrawPrimitivesFromVertexBuffer(Device device, short streamID, int vertexIndex, int vertexCount)
        {
            device.SetStreamSource(streamID, VertexBuffer, 0, Marshal.SizeOf(typeof(VertexPTC)));
            device.VertexFormat = new VertexPTC().CreateVertexFormat();
            using (var declaration = new VertexPTC().CreateVertexDeclaration(device, streamID))
            {
                device.VertexDeclaration = declaration;
                // vertexIndex is the first buffer vertex read, followed by vertexCount/3
                // triangles; for example, index 3 and count 6 draw vertices 3 to 8 as two
                // triangles.
                device.DrawPrimitives(PrimitiveType.TriangleList, vertexIndex, vertexCount / 3);
            }
        }
    }
}
