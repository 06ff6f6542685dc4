/*
 * Clicking anywhere in the window stops the music and closes the form, ending the demo.
 */
using System.Windows.Forms;
using Zallelin.Tool.DemoEngine;
using Zallelin.Loader.Px;
using SlimDX.Direct3D9;

namespace Zallelin.Demo.Phage
{
	public partial class Demo
	{
		private void form_MouseClick(object sender, MouseEventArgs args)
		{
			_audioEngine.StopPlaying();

			MainForm.Close();
		}
	}
}
