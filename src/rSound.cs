/*
 * Declares the sound kinds and the shared contract that rBgmSound and rSeSound implement.
 * rSoundManager loads, plays and stops sounds through this contract and branches on Type.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Audio;

namespace Alvanix.rLib
{
    public enum SoundType
    {
        BGM,
        SE,
        Voice,
    }

    public interface rSound : System.IDisposable
    {
        SoundType Type { get; }
        bool Loop { get; set; }
        bool IsReady { get; }
        bool IsPlaying { get; }
		float Volume { get; set; }

        void LoadSync(string name);
        void LoadSync(rDataBuffer data);
        void Unload();

        void Play();
        void Stop();
    }
}
