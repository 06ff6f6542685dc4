/*
 * Factory for audio engines; it returns an OpenALRawAudioEngine whatever library is passed.
 */
namespace Zallelin.Loader.Px
{
	public static class AudioEngine
	{
		public enum AudioLibraries
		{
			OpenALRaw
		}

		public static IAudioEngine CreateAudioEngine(AudioLibraries library)
		{
			return new OpenALRawAudioEngine();
		}
	}
}
