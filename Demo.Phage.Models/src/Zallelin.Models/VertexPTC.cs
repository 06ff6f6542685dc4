/*
 * Describes a packed vertex of position, texture coordinate and color at offsets 0, 12 and 20, 24
 * bytes in all, with its format and declaration. It also has a midpoint helper that places new
 * points on the unit sphere, and it adds Vector3 rotation helpers.
 */
using System;
using SlimDX;
using SlimDX.Direct3D9;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Zallelin.Models
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct VertexPTC : IVertex
    {
        public Vector3 P;
        
        public Vector2 T;
        public int C;

        #region IVertex Members

        public VertexDeclaration CreateVertexDeclaration(Device device, short streamID)
        {
            VertexElement[] elements = CreateVertexElements(device, streamID);

            VertexDeclaration declaration = new VertexDeclaration(device, elements);
            return declaration;
        }

        public VertexFormat CreateVertexFormat()
        {
            return VertexFormat.Position |
                VertexFormat.Texture0 |
                VertexFormat.Diffuse;
        }

        public VertexElement[] CreateVertexElements(Device device, short streamID)
        {
            VertexElement[] elements = new VertexElement[] { 
						new VertexElement(streamID, 00, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Position, 0),
						new VertexElement(streamID, 12, DeclarationType.Float2, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate, 0),
						new VertexElement(streamID, 20, DeclarationType.Color, DeclarationMethod.Default, DeclarationUsage.Color, 0),
						VertexElement.VertexDeclarationEnd
					};

            return elements;
        }

        #endregion

        /// <summary>
        /// Averages position and texture coordinate, keeps a's color, then normalizes the position.
        /// For example, (1, 0, 0) and (0, 1, 0) average to (0.5, 0.5, 0), which normalizes to about
        /// (0.707, 0.707, 0). Texture coordinates are not renormalized.
        /// </summary>
        public static VertexPTC Mid(VertexPTC a, VertexPTC b)
        {
            VertexPTC v = new VertexPTC();
            v.P = (a.P + b.P) / 2;
            v.T = (a.T + b.T) / 2;
            v.C = a.C;
            v.P.Normalize();
            return v;
        }
    }
}

namespace Zallelin
{
    public static class Vector3Extensions
    {
        /// <summary>
        /// Rotates the vector as a point, using yaw about Y, pitch about X and roll about Z
        /// combined by Matrix.RotationYawPitchRoll.
        /// </summary>
        public static Vector3 YawPitchRoll(this Vector3 vector, float yaw, float pitch, float roll)
        {
            var m = Matrix.RotationYawPitchRoll(yaw, pitch, roll);
            return Vector3.TransformCoordinate(vector, m);
        }

        public static Vector3 Roll(this Vector3 vector, float roll)
        {
            return vector.YawPitchRoll(0f, 0f, roll);
        }

        /// <summary>
        /// Gives the same rotation as Roll; for example, an angle of π/2 turns (1, 0, 0) into (0,
        /// 1, 0).
        /// </summary>
        public static Vector3 RotZ(this Vector3 vector, float angle)
        {
            var m = Matrix.RotationZ(angle);
            return Vector3.TransformCoordinate(vector, m);
        }
    }
}
