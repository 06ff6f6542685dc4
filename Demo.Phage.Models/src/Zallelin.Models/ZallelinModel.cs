/*
 * Base class for the meshes. A subclass fills Vertices, WriteDataToVertexBuffer copies them into a
 * managed-pool buffer, and only after that can the draw methods bind VertexBuffer. Each draw
 * builds a fresh vertex declaration and disposes it after the call.
 */
using System.Runtime.InteropServices;

using SlimDX;
using SlimDX.Direct3D9;

namespace Zallelin.Models
{
    public abstract class ZallelinModel<TVertex> where TVertex : struct, IVertex
    {
        public TVertex[] Vertices;

        public VertexBuffer VertexBuffer;

        public Matrix Matrix;

        /// <summary>
        /// The buffer holds stride times count bytes; for example, one cube of 28-byte vertices
        /// needs 28 × 36 = 1008. WriteRange copies the struct array as raw bytes, which relies on
        /// the pack-1 layouts.
        /// </summary>
        public virtual void WriteDataToVertexBuffer(Device device)
        {
            int sizeOfMyVertex = Marshal.SizeOf(typeof(TVertex));
            int vertexBufferSize = sizeOfMyVertex * Vertices.Length;
            VertexFormat flexible = new TVertex().CreateVertexFormat();
            VertexBuffer = new VertexBuffer(device, vertexBufferSize, Usage.None, flexible, Pool.Managed);

            // Fill vertexbuffer
            using (DataStream stream = VertexBuffer.Lock(0, vertexBufferSize, LockFlags.None))
                stream.WriteRange(Vertices);

            VertexBuffer.Unlock();
        }

        public virtual void DrawPrimitivesFromVertexBuffer(Device device, short streamID = 0)
        {
            DrawPrimitivesFromVertexBuffer(device, streamID, 0, Vertices.Length);
        }

        /// <summary>
        /// vertexCount counts vertices and is divided by three to get triangles: 36 gives 12, and
        /// any remainder is dropped.
        /// </summary>
        public virtual void DrawPrimitivesFromVertexBuffer(Device device, short streamID, int vertexIndex, int vertexCount)
        {
            int sizeOfMyVertex = Marshal.SizeOf(typeof(TVertex));

            // Draw vertices
            device.SetStreamSource(streamID, VertexBuffer, 0, sizeOfMyVertex);
            device.VertexFormat = new TVertex().CreateVertexFormat();

            using (var declaration = new TVertex().CreateVertexDeclaration(device, streamID))
            {
                device.VertexDeclaration = declaration;
                device.DrawPrimitives(PrimitiveType.TriangleList, vertexIndex, vertexCount / 3);
            }
        }

        /// <summary>
        /// Point-list variant for subclasses, where vertexCount is the number of points.
        /// </summary>
        protected void DrawPointListFromVertexBuffer(Device device, short streamID, int vertexIndex, int vertexCount)
        {
            int sizeOfMyVertex = Marshal.SizeOf(typeof(TVertex));

            device.SetStreamSource(streamID, VertexBuffer, 0, sizeOfMyVertex);
            device.VertexFormat = new TVertex().CreateVertexFormat();
            using (var declaration = new TVertex().CreateVertexDeclaration(device, streamID))
            {
                device.VertexDeclaration = declaration;
                device.DrawPrimitives(PrimitiveType.PointList, vertexIndex, vertexCount);
            }
        }
    }
}
