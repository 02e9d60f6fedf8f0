/*
 * Wraps a platform Sound and a player created from it as an SE-type rSound, loading from a path or
 * a byte buffer and passing Play and Stop to the player. Each load sets the new player to
 * rSoundManager.I.MasterVolumeSE, so the manager instance must exist first. Each sound creates its
 * own player, so several effects can hold players at the same time.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Audio;

namespace Alvanix.rLib
{
    public class rSeSound : rSound
    {
		// 変数 ---------------------------------------/
        private Sound _sound;
        private SoundPlayer _player;

		// プロパティ ---------------------------------/
        public SoundType Type { get; protected set; }
        public bool Loop { get; set; }
        public bool IsReady { get; protected set; }
        public bool IsPlaying 
		{
			// Reads false while nothing is loaded.
			get { return _player != null ? _player.Status == SoundStatus.Playing : false; }
		}
		public float Volume
		{
			// Reads 0 with no player, and writes made before a load are dropped.
			get { if (_player == null) { return 0.0f; } else { return _player.Volume; } }
			set { if (_player != null) { _player.Volume = value; } }
		}

		// 標準メソッド -------------------------------/
        public rSeSound()
        {
            Type = SoundType.SE;
        }

        public rSeSound(string name) : this()
        {
            LoadSync(name);
        }

        public rSeSound(rDataBuffer data) : this()
        {
            LoadSync(data);
        }

		/// <summary>
		/// 破棄
		/// </summary>
        public void Dispose()
        {
            if (_sound != null)
            {
                _sound.Dispose();
            }
            if (_player != null)
            {
                _player.Dispose();
            }
        }

        /// <summary>
        /// 任意の場所からロードする
        /// </summary>
        public void LoadSync(string name)
        {
            // A sound loaded before is released first.
            Unload();
            _sound = new Sound(name);
            _player = _sound.CreatePlayer();
			// The master SE volume is read only here. Changing it later does not affect sounds
			// already loaded until they load again.
			this.Volume = rSoundManager.I.MasterVolumeSE;
            IsReady = true;
        }

        public void LoadSync(rDataBuffer data)
        {
            Unload();
            _sound = new Sound(data.bytes);
            _player = _sound.CreatePlayer();
			this.Volume = rSoundManager.I.MasterVolumeSE;
            IsReady = true;
        }

        /// <summary>
        /// リソースの解放
        /// </summary>
        public void Unload()
        {
            // Both fields are cleared, so Play and Stop become no-ops and IsReady is false until
            // loaded again.
            if (_sound != null)
            {
                _sound.Dispose();
                _player.Dispose();

                _sound = null;
                _player = null;
            }
            IsReady = false;
        }

        /// <summary>
        /// 再生
        /// </summary>
        public void Play()
        {
            if (_player != null)
            {
                // Loop is copied only at Play, so setting it during playback applies from the next
                // Play.
                _player.Loop = this.Loop;
                _player.Play();
            }
        }

        /// <summary>
        /// 停止
        /// </summary>
        public void Stop()
        {
        	if (_player != null) { _player.Stop(); }
        }
    }
}
