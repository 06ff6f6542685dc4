// Stand-in for SlimDX.Windows: RenderForm and MessagePump (SlimDX cannot be had here).
using System;
using System.Windows.Forms;

namespace SlimDX.Windows
{
	public class RenderForm : Form
	{
	}

	public static class MessagePump
	{
		public static void Run(Form form, Action loop)
		{
			bool closed = false;
			form.FormClosed += delegate { closed = true; };
			form.Show();
			// SlimDX instead runs the loop from Application.Idle inside Application.Run.
			while (!closed)
			{
				loop();
				Application.DoEvents();
			}
		}
	}
}
