// Stand-in for SlimDX's DataStream (SlimDX cannot be had here): writes and reads structs' bytes in a locked buffer.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace SlimDX
{
	/// <summary>
	/// Unlike SlimDX's DataStream, which is a System.IO.Stream, this one offers only typed range
	/// reads and writes over a managed array, and its Dispose does nothing.
	/// </summary>
	public class DataStream : IDisposable
	{
		private readonly byte[] buffer;
		private int position;
		private readonly int end;

		internal DataStream(byte[] buffer, int offset, int size)
		{
			this.buffer = buffer;
			position = offset;
			end = offset + size;
		}

		public void WriteRange<T>(T[] data) where T : struct
		{
			int size = Marshal.SizeOf(typeof(T));
			if (position + size * data.Length > end)
			{
				throw new EndOfStreamException();
			}
			var handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
			try
			{
				for (int i = 0; i < data.Length; i++, position += size)
				{
					Marshal.StructureToPtr(data[i], handle.AddrOfPinnedObject() + position, false);
				}
			}
			finally
			{
				handle.Free();
			}
		}

		public T[] ReadRange<T>(int count) where T : struct
		{
			int size = Marshal.SizeOf(typeof(T));
			if (position + size * count > end)
			{
				throw new EndOfStreamException();
			}
			var data = new T[count];
			var handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
			try
			{
				for (int i = 0; i < count; i++, position += size)
				{
					data[i] = (T)Marshal.PtrToStructure(handle.AddrOfPinnedObject() + position, typeof(T));
				}
			}
			finally
			{
				handle.Free();
			}
			return data;
		}

		public void Dispose()
		{
		}
	}
}
