/*
 * Holds the key for Manila's background music, separate from the sound-effect keys.
 */
namespace Manila
{
    public class BgAudioType_Manila
    {
        public const string Sound_Background = "sound_background";      //背景音乐
    }
}
