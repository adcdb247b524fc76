/*
 * Plays the game's sound cues from one shared audio engine, wave bank and sound bank. Init must
 * run before Play. Play fetches a named cue, starts it and returns it so the caller can pass it to
 * Stop later. Unload disposes both banks before the engine they were built on.
 */
using Microsoft.Xna.Framework.Audio;

namespace Hypno
{
    public static class Sound
    {
        private static AudioEngine engine;
        private static WaveBank waveBank;
        private static SoundBank soundBank;

        public static void Init()
        {
            engine = new AudioEngine("Content/Audio/Hypno.xgs");
            waveBank = new WaveBank(engine, "Content/Audio/Hypno.xwb");
            soundBank = new SoundBank(engine, "Content/Audio/Hypno.xsb");
        }

        public static Cue Play(string cue)
        {
            Cue toPlay = soundBank.GetCue(cue);
            toPlay.Play();
            return toPlay;
        }

        public static void Stop(Cue cue)
        {
            cue.Stop(AudioStopOptions.Immediate);
        }

        public static void Unload()
        {
            soundBank.Dispose();
            waveBank.Dispose();
            engine.Dispose();
        }
    }
}
