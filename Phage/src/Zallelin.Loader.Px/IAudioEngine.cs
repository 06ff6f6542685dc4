/*
 * Music playback as the demo drives it: set up, load a stream, start or stop, and read or seek the
 * play position.
 */
using System;
using System.IO;

namespace Zallelin.Loader.Px
{
	public interface IAudioEngine : IDisposable
	{
		double PlayPosition { get; set; }

		void Init();
		void Load(Stream stream);
		void StartPlaying(bool loop);
		void StopPlaying();
	}
}
