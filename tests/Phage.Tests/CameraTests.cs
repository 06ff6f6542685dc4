/*
 * Checks Camera's interpolation, aiming and view matrix against hand-worked values.
 */
using System;
using SlimDX;
using Xunit;
using Zallelin.Tool.DemoEngine;

namespace Phage.Tests
{
	public class CameraTests
	{
		[Fact]
		public void LerpMovesBetweenCamerasAndTurnsTheShortWay()
		{
			var a = new Camera { Pos = new Vector3(0, 0, 0), At = new Vector3(0, 10, 0), Up = Vector3.UnitZ, Yaw = 3 };
			var b = new Camera { Pos = new Vector3(0, 20, 0), At = new Vector3(0, 30, 0), Up = Vector3.UnitZ, Yaw = -3 };

			// Halfway from y 0 to 20 gives 10. Yaws of 3 and -3 are about 0.28 apart going the
			// short way across ±pi, so the midpoint is pi rather than 0.
			var half = Camera.Lerp(a, b, .5f);
			var eased = Camera.CosLerp(a, b, .25f);

			Assert.Equal(10, half.Y, 4);
			Assert.Equal(20, half.At.Y, 4);
			Assert.Equal(Math.PI, half.Yaw, 4);
			// At a quarter of the way, the cosine weight (1-cos(pi/4))/2 is about 0.146, so y is
			// about 2.93.
			Assert.Equal(20 * (1 - Math.Cos(Math.PI / 4)) / 2, eased.Y, 4);
		}

		[Fact]
		public void AtUpTurnsTheCameraTowardsItsTarget()
		{
			var camera = new Camera();

			// From (1,1,0) the target lies one unit along x and one unit up, which is the expected
			// 45-degree pitch.
			camera.AtUp(new Vector3(1, 1, 0), new Vector3(2, 1, 1), Vector3.UnitZ);

			Assert.Equal(-Math.PI / 2, camera.Yaw, 4);
			Assert.Equal(Math.PI / 4, camera.Pitch, 4);
		}

		[Fact]
		public void CreateMatrixLooksAlongTheCameraAndRolls()
		{
			var camera = new Camera { Pos = new Vector3(0, 0, 1), At = new Vector3(0, 10, 1), Up = Vector3.UnitZ };

			var ahead = Vector3.TransformCoordinate(new Vector3(0, 5, 2), camera.CreateMatrix());
			camera.Roll = (float)Math.PI;
			var rolled = Vector3.TransformCoordinate(new Vector3(0, 5, 2), camera.CreateMatrix());

			// The point is 5 ahead of the eye and 1 above it, and is expected at y 1, z -5; a roll
			// of pi flips y to -1.
			Assert.Equal(1, ahead.Y, 4);
			Assert.Equal(-5, ahead.Z, 4);
			Assert.Equal(-1, rolled.Y, 4);
			Assert.Equal(-5, rolled.Z, 4);
		}
	}
}
