/*
 * Contract for an effect: Direct3D9 device initialization, a settable frame index and three render
 * hooks.
 */
using SlimDX.Direct3D9;

namespace Zallelin.ZallelinStudio.Interface
{
	public interface IDemoEffect
	{
		int FrameIndex { get; set; }

		void OnInit(Device device);
		void OnPreRender();
		void OnRender();
		void OnPostRender();
	}
}
