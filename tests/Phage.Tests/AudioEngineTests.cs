/*
 * Plays the embedded soundtrack from the one-second mark for half a second. It expects the
 * reported position to fall between 1.2 and 2.5 seconds, and to be 0 once playback is stopped.
 */
using System.Threading;
using Xunit;
using Zallelin.Demo.Phage;
using Zallelin.Loader.Px;
using Zallelin.Tool.DemoEngine;

namespace Phage.Tests
{
	public class AudioEngineTests
	{
		[Fact]
		public void PlaysTheSoundtrackFromAPositionAndStops()
		{
			using (var audio = AudioEngine.CreateAudioEngine(AudioEngine.AudioLibraries.OpenALRaw))
			{
				audio.Init();
				using (var stream = Engine.OpenResourceStream(typeof(Demo).Assembly, "Composer - Phage.mp3"))
					audio.Load(stream);

				audio.StartPlaying(false);
				audio.PlayPosition = 1;
				Thread.Sleep(500);
				double position = audio.PlayPosition;
				audio.StopPlaying();

				Assert.InRange(position, 1.2, 2.5);
				Assert.Equal(0, audio.PlayPosition);
			}
		}
	}
}
