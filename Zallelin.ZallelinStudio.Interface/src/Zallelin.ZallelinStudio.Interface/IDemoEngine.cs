/*
 * Engine contract whose only member is a settable Direct3D9 device.
 */
using SlimDX.Direct3D9;

namespace Zallelin.ZallelinStudio.Interface
{
	public interface IDemoEngine
	{
		Device Device { get; set; }
	}
}
