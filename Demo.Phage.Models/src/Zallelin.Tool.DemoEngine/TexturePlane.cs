/*
 * Draws one textured quad, tinted white, as a two-triangle strip; its texture coordinates can be
 * moved by a matrix before drawing.
 */
using System.Drawing;
using SlimDX;
using SlimDX.Direct3D9;
using Zallelin.Models;

namespace Zallelin.Tool.DemoEngine
{
    public class TexturePlane
    {
        private readonly Device device;
        private readonly Texture texture;
        /// <summary>
        /// The corners in strip order; positions are derived from these coordinates, so reordering
        /// them moves the corners as well.
        /// </summary>
        private readonly Vector2[] texCoords = { new Vector2(0, 1), new Vector2(0, 0), new Vector2(1, 1), new Vector2(1, 0) };
        private readonly VertexPTC[] vertices = new VertexPTC[4];

        public TexturePlane(Device device, Texture texture, float x, float y, float width, float height)
        {
            this.device = device;
            this.texture = texture;
            for (int i = 0; i < vertices.Length; i++)
            {
                // V is flipped so that v=1 sits at y and v=0 at y+height; with x=-1, y=-1 and
                // width and height 2, (0,1) lands at (-1,-1) and (0,0) at (-1,1).
                vertices[i].P = new Vector3(x + texCoords[i].X * width, y + (1 - texCoords[i].Y) * height, 0);
                vertices[i].T = texCoords[i];
                vertices[i].C = Color.White.ToArgb();
            }
        }

        public void TransformTexture(Matrix matrix)
        {
            for (int i = 0; i < vertices.Length; i++)
            {
                // Each call transforms the original corner coordinates, so a new matrix replaces
                // the previous one instead of adding to it.
                var t = Vector3.TransformCoordinate(new Vector3(texCoords[i].X, texCoords[i].Y, 0), matrix);
                vertices[i].T = new Vector2(t.X, t.Y);
            }
        }

        public void Render()
        {
            device.SetTexture(0, texture);
            // The format is set on every draw because the device's vertex format is shared state
            // that other drawing can change.
            device.VertexFormat = new VertexPTC().CreateVertexFormat();
            device.DrawUserPrimitives(PrimitiveType.TriangleStrip, 2, vertices);
        }
    }
}
