/*
 * Holds saved option values: effect and music volume, and vibration.
 */
namespace CatGame.Storage
{
	public class OptionsSaveData
	{
		public int SoundFxVolume;
		public int MusicVolume;
		public bool Vibration;
	}
}
