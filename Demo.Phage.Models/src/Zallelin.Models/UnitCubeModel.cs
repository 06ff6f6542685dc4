/*
 * Produces the 36 vertices, or 12 triangles, of a cube of side 1 centred on the origin, with one
 * color per face. The models transform a copy, recompute its normals and append it to their own
 * vertices.
 */
using System;
using System.Drawing;
using SlimDX;
using Zallelin.Models.PhageBricks;
using System.Drawing.Imaging;
using Zallelin.Tool.DemoEngine;

namespace Zallelin.Models
{
    /// <summary>
    /// Model of a unit cube.
    /// </summary>
    public class UnitCubeModel
    {
        public Vertex[] Vertices;

        /// <summary>
        /// The +Z face gets a fixed dark color and the other five faces get color.
        /// </summary>
        public UnitCubeModel(Color color)
            : this(Color.FromArgb(0x202020), color, color, color, color, color)
        {
        }

        /// <summary>
        /// colors[i / 6] reaches index 5, so fewer than six colors throws and any beyond six are
        /// ignored.
        /// </summary>
        public UnitCubeModel(params Color[] colors)
        {
            Vector3[] posList = new[]{
                new Vector3(-.5f, +.5f, +.5f),
                new Vector3(+.5f, +.5f, +.5f),
                new Vector3(+.5f, -.5f, +.5f),
                new Vector3(-.5f, -.5f, +.5f),
                new Vector3(-.5f, +.5f, -.5f),
                new Vector3(+.5f, +.5f, -.5f),
                new Vector3(+.5f, -.5f, -.5f),
                new Vector3(-.5f, -.5f, -.5f)
            };

            int[] idxList = new[] { 
                0, 1, 3, 3, 1, 2, 
                4, 5, 0, 0, 5, 1,
                1, 5, 2, 2, 5, 6, 
                5, 4, 6, 6, 4, 7, 
                3, 2, 7, 7, 2, 6, 
                4, 0, 7, 7, 0, 3 
            };

            var normalList = new[] { 
                Vector3.UnitZ, 
                Vector3.UnitY, 
                Vector3.UnitX, 
                -Vector3.UnitZ, 
                -Vector3.UnitY,
                -Vector3.UnitX
            };

            // Vertex i takes corner idxList[i] and face i / 6. The faces follow the order +Z, +Y,
            // +X, -Z, -Y, -X.
            Vertices = new Vertex[36];
            for (int i = 0; i < 36; i++)
            {
                Vertices[i].Position = posList[idxList[i]];
                Vertices[i].Normal = normalList[i / 6];
                Vertices[i].Color = colors[i / 6].ToArgb();
            }
        }

        /// <summary>
        /// Gives each triangle a flat normal from Cross(v2 - v1, v3 - v1); for the first triangle
        /// that is (1, 0, 0) × (0, -1, 0) = (0, 0, -1). Vertex is a struct, so the copies must be
        /// written back.
        /// </summary>
        public void CalculateNormals()
        {
            for (int i = 0; i < Vertices.Length; i += 3)
            {
                Vertex v1 = Vertices[i], v2 = Vertices[i + 1], v3 = Vertices[i + 2];
                Vector3 diff1 = v2.Position - v1.Position,
                    diff2 = v3.Position - v1.Position;
                var normal = Vector3.Cross(diff1, diff2); normal.Normalize();
                v1.Normal = normal; v2.Normal = normal; v3.Normal = normal;
                Vertices[i] = v1; Vertices[i + 1] = v2; Vertices[i + 2] = v3;
            }
        }

        /// <summary>
        /// W is dropped without division, which is exact for affine scale, rotate and translate
        /// matrices.
        /// </summary>
        public void TransformPositions(Matrix m)
        {
            for (int j = 0; j < Vertices.Length; j++)
            {
                var k = Vertices[j];
                var k1 = Vector3.Transform(k.Position, m);
                Vertices[j].Position = new Vector3(k1.X, k1.Y, k1.Z);
            }
        }
    }
}
