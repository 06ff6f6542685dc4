/*
 * Describes one mesh vertex as a packed position, normal and ARGB color. It also supplies the
 * fixed-function format flags and the matching vertex declaration used when a buffer of these
 * vertices is bound for drawing.
 */
using SlimDX;
using SlimDX.Direct3D9;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Zallelin.Models.PhageBricks
{
    /// <summary>
    /// Sequential layout with Pack = 1 puts Position at byte 0, Normal at 12 and Color at 24, for a
    /// 28-byte stride. The offsets in CreateVertexElements rely on this field order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct Vertex : IVertex
    {
        public Vector3 Position;
        public Vector3 Normal;
        public int Color;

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
                VertexFormat.Normal |
                VertexFormat.Diffuse;
        }

        public VertexElement[] CreateVertexElements(Device device, short streamID)
        {
            VertexElement[] elements = new[] { 
						new VertexElement(streamID, 00, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Position, 0),
						new VertexElement(streamID, 12, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Normal, 0),
						new VertexElement(streamID, 24, DeclarationType.Color, DeclarationMethod.Default, DeclarationUsage.Color, 0),
						VertexElement.VertexDeclarationEnd
					};

            return elements;
        }
        #endregion
    }
}
