// Stands in for XNA 3.1 on a machine without it: XACT audio. No sound files are read and nothing
// is heard; a cue that plays prints its name.
using System;

namespace Microsoft.Xna.Framework.Audio
{
    public enum AudioStopOptions
    {
        AsAuthored,
        Immediate
    }

    public class AudioEngine
    {
        public AudioEngine(string settingsFile)
        {
        }

        public void Update()
        {
        }
    }

    public class WaveBank
    {
        public WaveBank(AudioEngine audioEngine, string streamingWaveBankFilename, int offset, short packetsize)
        {
        }
    }

    public class SoundBank
    {
        public SoundBank(AudioEngine audioEngine, string filename)
        {
        }

        public Cue GetCue(string name)
        {
            return new Cue(name);
        }
    }

    public class Cue
    {
        public string Name;
        public bool IsPlaying;

        public Cue(string name)
        {
            Name = name;
        }

        public void Play()
        {
            IsPlaying = true;
            Console.WriteLine("[sound] " + Name);
        }

        public void Pause()
        {
        }

        public void Stop(AudioStopOptions options)
        {
            IsPlaying = false;
        }
    }
}
