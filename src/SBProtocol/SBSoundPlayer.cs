/*
 * Plays one of three fixed WAV files from a sounds folder resolved against the process's current
 * directory; each call starts playback and returns without waiting for it to finish.
 */
using System.Media;

namespace SBProtocol
{
    public class SBSoundPlayer
    {
        static public void PlaySound()
        {
            SoundPlayer s = new SoundPlayer(@".\Sounds\Short_Alert_Tone.wav");
            s.Play();
        }
        static public void PlayTick()
        {
            SoundPlayer s = new SoundPlayer(@".\sounds\search.wav");
            s.Play();
        }
        static public void PlayTimeout()
        {
            SoundPlayer s = new SoundPlayer(@".\sounds\Online.wav");
            s.Play();
        }
    }
}
