/*
 * Wraps XACT audio: the constructor loads engine settings, one sound bank and two wave banks from
 * fixed content paths. Background music is a single cue held in bgm, while effects are separate
 * cues kept in a list until they finish.
 */
using Microsoft.Xna.Framework;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;

namespace TEA
{
    public class Sound
    {
        public AudioEngine audio_engine;
        public WaveBank bgmusic;
        public WaveBank soundfx;
        public SoundBank sound_bank;
        public Cue bgm;
        public List<Cue> sfx;

        public Sound()
        {
            audio_engine = new AudioEngine(@"Content\Audio\Music_Archive.xgs");
            sound_bank = new SoundBank(audio_engine, @"Content\Audio\Sound.xsb");
            bgmusic = new WaveBank(audio_engine, @"Content\Audio\BGM.xwb", 0, 2);
            soundfx = new WaveBank(audio_engine, @"Content\Audio\SFX.xwb", 0, 2);

            sfx = new List<Cue>();
        }

        public void Update(GameTime gametime)
        {
            // FindAll builds a new list holding only cues still playing, so the list does not grow
            // with every PlaySfx call.
            sfx = sfx.FindAll(c1 => c1.IsPlaying);
        }

        public void Load(string first_song)
        {
        }

        public void PlayMusic(string song_name)
        {
            // The previous song is stopped first so only one music cue plays; GetCue returns a new
            // cue for each call.
            StopMusic();
            bgm = sound_bank.GetCue(song_name);
            bgm.Play();
        }

        public void StopMusic()
        {
            try
            {
                // When bgm is null, as before the first song or after a stop, the resulting
                // exception is absorbed by the empty catch.
                bgm.Stop(AudioStopOptions.Immediate);
                bgm = null;
                audio_engine.Update();
            }
            catch
            {
            }
        }

        public void PauseMusic()
        {
            // bgm is null before the first song and after a stop.
            if (bgm != null)
            {
                bgm.Pause();
            }
        }

        public void PlaySfx(string sfx_name)
        {
            // A new cue per call lets effects overlap; it stays listed until Update sees it has
            // finished.
            sfx.Add(sound_bank.GetCue(sfx_name));
            sfx[sfx.Count - 1].Play();
        }

        public void StopSfx()
        {
        }
    }
}
