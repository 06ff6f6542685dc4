// Stand-in for SlimDX's math types (SlimDX cannot be had here): the members that Phage calls,
// with Direct3D's conventions (row vectors, vector times matrix), handing on to System.Numerics.
using System;
using System.Runtime.InteropServices;
using Numerics = System.Numerics;

namespace SlimDX
{
	[StructLayout(LayoutKind.Sequential)]
	public struct Vector2
	{
		public float X, Y;

		public Vector2(float x, float y)
		{
			X = x;
			Y = y;
		}

		public static Vector2 operator +(Vector2 a, Vector2 b)
		{
			return new Vector2(a.X + b.X, a.Y + b.Y);
		}

		public static Vector2 operator /(Vector2 a, float scale)
		{
			return new Vector2(a.X / scale, a.Y / scale);
		}
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct Vector3
	{
		public float X, Y, Z;

		public static readonly Vector3 Zero = new Vector3();
		public static readonly Vector3 UnitX = new Vector3(1, 0, 0);
		public static readonly Vector3 UnitY = new Vector3(0, 1, 0);
		public static readonly Vector3 UnitZ = new Vector3(0, 0, 1);

		public Vector3(float x, float y, float z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		public float this[int index]
		{
			get
			{
				switch (index)
				{
					case 0: return X;
					case 1: return Y;
					case 2: return Z;
				}
				throw new ArgumentOutOfRangeException("index");
			}
			set
			{
				switch (index)
				{
					case 0: X = value; return;
					case 1: Y = value; return;
					case 2: Z = value; return;
				}
				throw new ArgumentOutOfRangeException("index");
			}
		}

		public void Normalize()
		{
			float length = (float)Math.Sqrt(X * X + Y * Y + Z * Z);
			if (length != 0)
			{
				this = this / length;
			}
		}

		public static Vector3 Lerp(Vector3 start, Vector3 end, float amount)
		{
			return start + (end - start) * amount;
		}

		public static Vector3 Cross(Vector3 left, Vector3 right)
		{
			return From(Numerics.Vector3.Cross(left.ToNumerics(), right.ToNumerics()));
		}

		public static Vector4 Transform(Vector3 vector, Matrix transform)
		{
			var v = Numerics.Vector4.Transform(vector.ToNumerics(), transform.ToNumerics());
			return new Vector4(v.X, v.Y, v.Z, v.W);
		}

		public static Vector3 TransformCoordinate(Vector3 coordinate, Matrix transform)
		{
			var v = Transform(coordinate, transform);
			return new Vector3(v.X / v.W, v.Y / v.W, v.Z / v.W);
		}

		public static Vector3 TransformNormal(Vector3 normal, Matrix transform)
		{
			return From(Numerics.Vector3.TransformNormal(normal.ToNumerics(), transform.ToNumerics()));
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
		}

		public static Vector3 operator -(Vector3 a)
		{
			return new Vector3(-a.X, -a.Y, -a.Z);
		}

		public static Vector3 operator *(Vector3 a, float scale)
		{
			return new Vector3(a.X * scale, a.Y * scale, a.Z * scale);
		}

		public static Vector3 operator /(Vector3 a, float scale)
		{
			return new Vector3(a.X / scale, a.Y / scale, a.Z / scale);
		}

		internal Numerics.Vector3 ToNumerics()
		{
			return new Numerics.Vector3(X, Y, Z);
		}

		internal static Vector3 From(Numerics.Vector3 v)
		{
			return new Vector3(v.X, v.Y, v.Z);
		}
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct Vector4
	{
		public float X, Y, Z, W;

		public Vector4(float x, float y, float z, float w)
		{
			X = x;
			Y = y;
			Z = z;
			W = w;
		}
	}

	public struct Quaternion
	{
		public float X, Y, Z, W;
	}

	public struct Color4
	{
		public float Alpha, Red, Green, Blue;

		public Color4(float alpha, float red, float green, float blue)
		{
			Alpha = alpha;
			Red = red;
			Green = green;
			Blue = blue;
		}
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct Matrix
	{
		public float M11, M12, M13, M14;
		public float M21, M22, M23, M24;
		public float M31, M32, M33, M34;
		public float M41, M42, M43, M44;

		public static readonly Matrix Identity = From(Numerics.Matrix4x4.Identity);

		public static Matrix Translation(float x, float y, float z)
		{
			return From(Numerics.Matrix4x4.CreateTranslation(x, y, z));
		}

		public static Matrix Scaling(float x, float y, float z)
		{
			return From(Numerics.Matrix4x4.CreateScale(x, y, z));
		}

		public static Matrix RotationX(float angle)
		{
			return From(Numerics.Matrix4x4.CreateRotationX(angle));
		}

		public static Matrix RotationY(float angle)
		{
			return From(Numerics.Matrix4x4.CreateRotationY(angle));
		}

		public static Matrix RotationZ(float angle)
		{
			return From(Numerics.Matrix4x4.CreateRotationZ(angle));
		}

		public static Matrix RotationYawPitchRoll(float yaw, float pitch, float roll)
		{
			return From(Numerics.Matrix4x4.CreateFromYawPitchRoll(yaw, pitch, roll));
		}

		public static Matrix LookAtRH(Vector3 eye, Vector3 target, Vector3 up)
		{
			return From(Numerics.Matrix4x4.CreateLookAt(eye.ToNumerics(), target.ToNumerics(), up.ToNumerics()));
		}

		public static Matrix PerspectiveFovRH(float fov, float aspect, float znear, float zfar)
		{
			return From(Numerics.Matrix4x4.CreatePerspectiveFieldOfView(fov, aspect, znear, zfar));
		}

		public static Matrix Invert(Matrix matrix)
		{
			Numerics.Matrix4x4 result;
			Numerics.Matrix4x4.Invert(matrix.ToNumerics(), out result);
			return From(result);
		}

		public bool Decompose(out Vector3 scale, out Quaternion rotation, out Vector3 translation)
		{
			Numerics.Vector3 s, t;
			Numerics.Quaternion r;
			bool result = Numerics.Matrix4x4.Decompose(ToNumerics(), out s, out r, out t);
			scale = Vector3.From(s);
			rotation = new Quaternion { X = r.X, Y = r.Y, Z = r.Z, W = r.W };
			translation = Vector3.From(t);
			return result;
		}

		public static Matrix operator *(Matrix left, Matrix right)
		{
			return From(left.ToNumerics() * right.ToNumerics());
		}

		internal Numerics.Matrix4x4 ToNumerics()
		{
			return new Numerics.Matrix4x4(M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44);
		}

		private static Matrix From(Numerics.Matrix4x4 m)
		{
			return new Matrix
			{
				M11 = m.M11, M12 = m.M12, M13 = m.M13, M14 = m.M14,
				M21 = m.M21, M22 = m.M22, M23 = m.M23, M24 = m.M24,
				M31 = m.M31, M32 = m.M32, M33 = m.M33, M34 = m.M34,
				M41 = m.M41, M42 = m.M42, M43 = m.M43, M44 = m.M44
			};
		}
	}
}
