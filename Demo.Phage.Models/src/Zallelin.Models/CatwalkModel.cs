/*
 * Builds a flat walkway of thin plates on a grid of Width columns by Depth rows along Y, with a
 * gap down the middle, and stores the triangles in Vertices.
 */
using SlimDX;
using Zallelin.Models.PhageBricks;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;


namespace Zallelin.Models
{
    public class CatwalkModel : ZallelinModel<Vertex>
    {
        public float Width = 9;
        public float Depth = 200;

        public CatwalkModel(float depth)
        {
            this.Depth = depth;
            Init();
        }

        public CatwalkModel()
        {
            Init();
        }

        private void Init()
        {
            var tmp = new List<Vertex>();
            float width = this.Width, depth = this.Depth;
            for (float i = 0; i < depth; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    if (j == 4) continue; // skip middle column

                    UnitCubeModel seg = new UnitCubeModel(Color.LightGray);
                    // Each cube is shrunk to 0.9 by 0.9 by 0.1, which leaves 0.1 gaps between
                    // plates. It is then moved so that column j is centred at x = j - 4 for Width
                    // 9 (j = 0 gives -4) and row i sits at y = i.
                    var matrix = (Matrix.Scaling(0.9f, 0.9f, 0.1f) *
                        Matrix.Translation(j - width / 2 + 0.5f, i, 0f));
                    seg.TransformPositions(matrix);
                    seg.CalculateNormals();
                    tmp.AddRange(seg.Vertices);
                }
            }
            this.Vertices = tmp.ToArray();
        }

        public Vector3 MainCurve(float y)
        {
            float x = 20 * (float)Math.Sin(0.07 * y) * (float)Math.Cos(0.01 * y);
            float z = 10 * (float)Math.Cos(0.05 * y);
            return new Vector3(x, y, z);
        }

        /// <summary>
        /// A pitch about X and then a turn about Z point local +Y along at. up is then expressed in
        /// that frame, and a roll about Y brings local +Z toward the part of up that is
        /// perpendicular to at.
        /// </summary>
        public Matrix AtUp(Vector3 at, Vector3 up)
        {
            at.Normalize(); up.Normalize();
            float turnLeftRight = (float)(Math.Atan2(at.Y, at.X) - Math.PI / 2);
            float lookUpDown = (float)Math.Asin(at.Z);
            Matrix m1 = Matrix.RotationX(lookUpDown) * Matrix.RotationZ(turnLeftRight);
            Vector3 newUp = Vector3.TransformNormal(up, Matrix.Invert(m1));
            float rollToUp = (float)(Math.PI / 2) - (float)Math.Atan2(newUp.Z, newUp.X);
            Matrix m2 = Matrix.RotationY(rollToUp);
            return (m2 * m1);
        }
    }
}
