/*
 * Lets a vertex type describe its Direct3D 9 layout as a declaration, a fixed-function format or
 * elements for one stream.
 */
using SlimDX.Direct3D9;

namespace Zallelin.Models
{
    public interface IVertex
    {
        VertexDeclaration CreateVertexDeclaration(SlimDX.Direct3D9.Device device, short streamID);
        VertexFormat CreateVertexFormat();
        VertexElement[] CreateVertexElements(SlimDX.Direct3D9.Device device, short streamID);
    }
}
