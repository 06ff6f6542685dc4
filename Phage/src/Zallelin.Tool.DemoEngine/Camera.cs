/*
 * Holds a camera as a position, target and up vector plus separate yaw, pitch and roll angles, and
 * builds a view matrix from them. AtUp derives the angles from a direction, and Lerp and CosLerp
 * blend two cameras into a new one.
 */
using SlimDX;
using System;

using ZallelinMath = Zallelin.Effect.Conway.ZallelinMath;
using Scalar = Zallelin.Effect.Conway.Scalar;
namespace Zallelin.Tool.DemoEngine {
	public class Camera {
		public Vector3 Pos, At, Up, Rot;
		
		public float X {get {return Pos.X;} set {Pos.X = value;}}
		public float Y {get {return Pos.Y;} set {Pos.Y = value;}}
		public float Z {get {return Pos.Z;} set {Pos.Z = value;}}
		public float Yaw {get {return Rot[0];} set {Rot[0] = value;}}
		public float Pitch {get {return Rot[1];} set {Rot[1] = value;}}
		public float Roll {get {return Rot[2];} set {Rot[2] = value;}}
		
		public Matrix CreateMatrix() {
			var l = Matrix.LookAtRH(Pos, At, Up);
			var r = Matrix.RotationYawPitchRoll(Yaw, Pitch, Roll);
			// SlimDX treats vectors as rows, so l*r applies the look-at first, then the
			// yaw/pitch/roll rotation.
			return l*r;
		}
		
		public void AtUp(Vector3 at, Vector3 up) {
			// Vector3 is a struct, so these normalize only the local copies; Asin below needs at.Z
			// within [-1,1].
			at.Normalize();
			up.Normalize();
			// A direction along +Y gives yaw 0, and one along +X gives -π/2.
			var yaw = (float)(Math.Atan2(at.Y, at.X) - Math.PI/2);
			var pitch = (float)(Math.Asin(at.Z));
			Matrix gpm = Matrix.RotationX(pitch) * Matrix.RotationZ(yaw);
			// Up is brought into the direction's own frame, so roll is measured there from its X
			// and Z parts.
			Vector3 dd = Vector3.TransformNormal(up, Matrix.Invert(gpm));
			float roll = (float)(Math.PI/2 - Math.Atan2(dd.Z, dd.X));
			
			Yaw = yaw;
			Pitch = pitch;
			Roll = roll;
		}
		
		public void AtUp(Vector3 from, Vector3 at, Vector3 up) {
			AtUp(at-from, up);
		}
		
		public static Camera CosLerp(Camera a, Camera b, float amount) {
			amount = Scalar.CosLerp(0,1,amount);
			return Lerp(a,b,amount);
		}
		
		public static Camera Lerp(Camera a, Camera b, float amount) {
			Vector3 camPos = Vector3.Lerp(a.Pos, b.Pos, amount);
			Vector3 camDir = Vector3.Lerp(a.At, b.At, amount);
			// Vectors blend linearly and angles through Scalar.AngleLerp; Up is not renormalized.
			return
				new Camera {
				Pos = (camPos),
				At = camDir,
				Yaw = Scalar.AngleLerp(a.Yaw, b.Yaw, amount), 
				Pitch = Scalar.AngleLerp(a.Pitch, b.Pitch, amount),
				Roll = Scalar.AngleLerp(a.Roll, b.Roll, amount),
				Up = Vector3.Lerp(a.Up, b.Up, amount),
				};
		}
	}
}
