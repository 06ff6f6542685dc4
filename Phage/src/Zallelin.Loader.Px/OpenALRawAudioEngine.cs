/*
 * Plays one MPEG audio stream through OpenAL. The whole stream is decoded to 16-bit PCM up front
 * and placed in a single buffer attached to one source. Init must run first, because it creates
 * the context, buffer and source that every other member uses. PlayPosition reads and seeks that
 * source in seconds.
 */
using System;
using System.IO;
using NLayer;
using OpenTK.Audio;
using OpenTK.Audio.OpenAL;

namespace Zallelin.Loader.Px
{
	public class OpenALRawAudioEngine : IAudioEngine
	{
		private AudioContext context;
		private int buffer;
		private int source;

		public double PlayPosition
		{
			get
			{
				float seconds;
				AL.GetSource(source, ALSourcef.SecOffset, out seconds);
				return seconds;
			}
			set
			{
				AL.Source(source, ALSourcef.SecOffset, (float)value);
			}
		}

		public void Init()
		{
			context = new AudioContext();
			buffer = AL.GenBuffer();
			source = AL.GenSource();
		}

		public void Load(Stream stream)
		{
			var mpeg = new MpegFile(stream);
			var pcm = new MemoryStream();
			var samples = new float[4096];
			int count;
			while ((count = mpeg.ReadSamples(samples, 0, samples.Length)) > 0)
			{
				for (int i = 0; i < count; i++)
				{
					// Each sample is clamped to [-1,1], scaled to a signed 16-bit value and
					// written low byte first: 0.5 gives 16383, stored as bytes 0xFF then 0x3F.
					short sample = (short)(Math.Max(-1f, Math.Min(1f, samples[i])) * short.MaxValue);
					pcm.WriteByte((byte)sample);
					pcm.WriteByte((byte)(sample >> 8));
				}
			}
			// Any channel count other than 2 is loaded as mono.
			AL.BufferData(buffer, mpeg.Channels == 2 ? ALFormat.Stereo16 : ALFormat.Mono16, pcm.ToArray(), (int)pcm.Length, mpeg.SampleRate);
			AL.Source(source, ALSourcei.Buffer, buffer);
		}

		public void StartPlaying(bool loop)
		{
			AL.Source(source, ALSourceb.Looping, loop);
			AL.SourcePlay(source);
		}

		public void StopPlaying()
		{
			AL.SourceStop(source);
		}

		public void Dispose()
		{
			AL.DeleteSource(source);
			AL.DeleteBuffer(buffer);
			context.Dispose();
		}
	}
}
