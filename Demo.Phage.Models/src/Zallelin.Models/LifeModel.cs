/*
 * Builds a Width by Depth grid of cubes, 63 by 63 by default, merged into one triangle list. Each
 * cube is scaled by sx, sy and sz and centred so that cell (j, i) sits at (x0 + j, y0 + i, z0).
 */
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Zallelin.Models.PhageBricks;
using SlimDX;

namespace Zallelin.Models
{
    public class LifeModel : ZallelinModel<Vertex>
    {
        public const float DefaultWidth = 63, DefaultDepth = 63;
        public float Width = DefaultWidth, Depth = DefaultDepth;
        
        /// <summary>
        /// colors reaches UnitCubeModel's per-face constructor, so it needs at least six entries,
        /// one per face.
        /// </summary>
        public LifeModel(float x0, float y0, float z0, float sx, float sy, float sz, params Color[] colors)
        {
            Init(x0, y0, z0, sx, sy, sz, colors);
        }

        void Init(float x0, float y0, float z0, float sx,float sy,float sz, Color[] colors)
        {
            float depth = Depth, width = Width;
            var tmp = new List<Vertex>();
            for (int i = 0; i < depth; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    UnitCubeModel seg = new UnitCubeModel(colors);
                                        var matrix = Matrix.Scaling(sx, sy, sz) * Matrix.Translation(j + x0, i + y0, z0);
                    seg.TransformPositions(matrix);
                    seg.CalculateNormals();
                    tmp.AddRange(seg.Vertices);
                }
            }
            this.Vertices = tmp.ToArray();
        }
    }
}
