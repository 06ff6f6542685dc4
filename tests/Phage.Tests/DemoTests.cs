/*
 * Runs the whole demo inside a test. A WinForms timer clicks the button on any open form, and acts
 * through a callback once the main window is showing.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using Zallelin.Demo.Phage;

namespace Phage.Tests
{
	public class DemoTests
	{
		private static void RunAnswering(Demo demo, Action<Timer> whilePlaying)
		{
			var timer = new Timer { Interval = 50 };
			timer.Tick += delegate
			{
				// Any form that has a Button is answered by clicking the first one; the callback
				// runs only when no button is found and the main form is visible.
				var ok = Application.OpenForms.Cast<Form>().SelectMany(f => f.Controls.OfType<Button>()).FirstOrDefault();
				if (ok != null)
				{
					ok.PerformClick();
				}
				else if (demo.MainForm != null && demo.MainForm.Visible)
				{
					whilePlaying(timer);
				}
			};
			timer.Start();
			// Run blocks until the demo ends, and the timer's ticks are delivered only while Run
			// is pumping messages on this thread.
			demo.Run();
			timer.Dispose();
		}

		[Fact]
		public void RunPlaysToTheEndOfTheTimelineAndClosesItself()
		{
			// Starts at frame 8850, so the run must advance at least 30 frames to reach the 8880
			// that the assertion expects.
			var demo = new Demo { frameOffset = (int)(147.5 * 60) };

			RunAnswering(demo, timer => { });

			Assert.True(demo.MainForm.IsDisposed);
			Assert.True(demo.Engine.FrameIndex >= 148 * 60);
			Assert.True(demo.Engine.Device.FramesPresented > 2);
			Assert.True(demo.Engine.Device.PrimitivesDrawn > 0);
		}

		[Fact]
		public void ClickStopsTheMusicAndClosesTheWindow()
		{
			var demo = new Demo();
			double playing = 0, stopped = -1;

			RunAnswering(demo, timer =>
			{
				playing = demo._audioEngine.PlayPosition;
				if (playing > 0.2)
				{
					timer.Stop();
					// OnMouseClick is protected, so it is invoked by reflection; the timer is
					// stopped first so the click happens only once.
					typeof(Control).GetMethod("OnMouseClick", BindingFlags.NonPublic | BindingFlags.Instance)
						.Invoke(demo.MainForm, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 100, 100, 0) });
					stopped = demo._audioEngine.PlayPosition;
				}
			});

			Assert.True(demo.MainForm.IsDisposed);
			Assert.True(playing > 0.2);
			Assert.Equal(0, stopped);
		}
	}
}
