/*
 * Builds a tunnel wall as a spiral of thin plates. Each step advances 0.03 along Y and 0.12
 * radians around a circle of radius Width centred on MainCurve, so about 52 plates make one turn
 * and roughly 26,700 plates reach Depth. Each plate's local Y runs along the spiral and its thin
 * side faces inward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Zallelin.Models.PhageBricks;
using SlimDX;

namespace Zallelin.Models
{
    public class TunnelModel : ZallelinModel<Vertex>
    {
        public float Depth = 800;
        public float Width = 9;

        public TunnelModel(params Color[] colors)
        {
            var tmp = new List<Vertex>();
            float depth = Depth;

            float step = 0.03f;
            float angle = 0, anglestep = 0.12f;
            for (float y = 0; y < depth; )
            {

                Vector3 pos0 = new Vector3(0, y, 0);
                Vector3 up0 = Vector3.UnitY;
                Vector3 dir0 = Vector3.UnitZ;

                Vector3 dif;

                float s = (float)Math.Cos(angle);
                float t = (float)Math.Sin(angle);

                float y1 = y + step;

                float angle1 = angle + anglestep;

                float s1 = (float)Math.Cos(angle1);
                float t1 = (float)Math.Sin(angle1);

                Vector3 pos1 = MainCurve(y) + new Vector3(Width * s, 0, Width * t);
                Vector3 pos2 = MainCurve(y1) + new Vector3(Width * s1, 0, Width * t1);

                dif = pos2 - pos1;
                // Points from the plate back toward the circle's centre in the XZ plane. With qq
                // at 1, each Lerp below returns its second argument, so the plate uses pos1, the
                // tangent dif and this inward direction.
                Vector3 dir1 = -new Vector3(s, 0, t);


                dif.Normalize(); dir1.Normalize();
                float qq = 1;

                Vector3 pos = Vector3.Lerp(pos0, pos1, qq);
                Vector3 up = Vector3.Lerp(up0, dif, qq);
                Vector3 dir = Vector3.Lerp(dir0, dir1, qq);
                up.Normalize(); dir.Normalize();

                UnitCubeModel seg = new UnitCubeModel(colors);
                // The steps apply in order: flip about X, flatten to 0.9 by 0.9 by 0.1, rotate so
                // local +Y follows the tangent and local +Z follows the inward direction, then
                // move to pos.
                var matrix = (Matrix.RotationX((float)Math.PI) * Matrix.Scaling(0.9f, 0.9f, 0.1f) *
                    AtUp(up, dir) *
                    Matrix.Translation(pos.X, pos.Y, pos.Z));

                seg.TransformPositions(matrix);
                seg.CalculateNormals();
                tmp.AddRange(seg.Vertices);
                y += step;
                angle += anglestep;

            }
            this.Vertices = tmp.ToArray();
        }

        /// <summary>
        /// The X and Z offsets depend on y measured from this.Matrix's translation, while the
        /// returned Y stays y. With zero translation, y = 0 gives (0, 0, 0).
        /// </summary>
        public Vector3 MainCurve(float y)
        {
            Vector3 scale, position;
            Quaternion rotation;
            this.Matrix.Decompose(out scale, out rotation, out position);
            float Y = y - position.Y;
            float z = 10 * (float)Math.Sin(0.05 * Y);
            float x = 20 * (float)Math.Sin(0.07 * Y) * (float)Math.Cos(0.01 * Y);
            return new Vector3(x, y, z);
        }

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
