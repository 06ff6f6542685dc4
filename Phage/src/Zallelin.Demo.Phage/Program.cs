/*
 * Runs the demo by creating a Demo and calling Run on an STA thread. It also holds private helpers
 * that build matching Gaussian weight and offset arrays over the same tap range.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Zallelin.Tool.DemoEngine;
using SlimDX;

using Vector2 = SlimDX.Vector2;
using Vector3 = SlimDX.Vector3;
using Matrix = SlimDX.Matrix;
using Zallelin.Tool;
using Zallelin.Effect.Conway;

using ZallelinMath = Zallelin.Effect.Conway.ZallelinMath;
using Scalar = Zallelin.Effect.Conway.Scalar;

namespace Zallelin.Demo.Phage {
	static class Program {
		[STAThread] static void Main(params string[] args) {
			Demo demo = new Demo();
			
			demo.Run();
		}
		
		#region gaussian helpers
		private static float[] GaussWeight(float variance/*sigmasq*/, int tapCount) {
			float bas = (float)(1/Math.Sqrt( 2*Math.PI*variance));
			// Taps run upward from -tapCount/2, so 5 taps give -2..2 and 4 taps give -2..1;
			// dividing by the sum makes the weights total 1.
			var gaus = Enumerable.Range(-tapCount/2, tapCount)
				.Select(x=>bas * (float)Math.Exp(-x*x/(2*variance))).ToArray();
			var sum = gaus.Sum();
			gaus = gaus.Select(y=>y/sum).ToArray();
			return gaus;
		}
		private static float[] GaussOffset(float width, int tapCount) {
			var gaos = Enumerable.Range(-tapCount/2, tapCount)
				.Select(x=> x/width).ToArray();
			return gaos;
		}
		#endregion
	}
}
