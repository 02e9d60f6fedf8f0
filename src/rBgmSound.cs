/*
 * Wraps a platform Bgm and its player as a BGM-type rSound, loading from a path or a byte buffer
 * and passing play, stop, pause and resume to the player. The player is requested from
 * rSoundManager.I, so CreateInstance must have run before any load. The manager disposes the
 * player it handed out before creating a new one, so only the most recently loaded BGM sound holds
 * a live player.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Audio;

namespace Alvanix.rLib
{
	public class rBgmSound : rSound
	{
		// 変数 ---------------------------------------/
		private Bgm _bgm;
		private BgmPlayer _player;

		// プロパティ ---------------------------------/
        public SoundType Type { get; protected set; }
        public bool Loop { get; set; }
        public bool IsReady { get; protected set; }
		public bool IsPlaying 
		{
			// Reads false while nothing is loaded.
			get { return _player != null ? _player.Status == BgmStatus.Playing : false; }
		}
		public float Volume
		{
			// Reads 0 with no player, and writes made before a load are dropped.
			get { if (_player == null) { return 0.0f; } else { return _player.Volume; } }
			set { if (_player != null) { _player.Volume = value; } }
		}

		// 標準メソッド -------------------------------/
		public rBgmSound()
		{
			Type = SoundType.BGM;
		}

		public rBgmSound(string name) : this()
		{
			LoadSync(name);
		}

		public rBgmSound(rDataBuffer data)
		{
			LoadSync(data);
		}

		/// <summary>
		/// 破棄
		/// </summary>
		public void Dispose()
		{
			if (_bgm != null)
			{
				_bgm.Dispose();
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
			// A BGM loaded before is released first.
			Unload();
			_bgm = new Bgm(name);
			_player = rSoundManager.I.GetBgmPlayer(_bgm);
			// Each load starts at the manager's master BGM volume, so a volume set on an earlier
			// load is not carried over.
			this.Volume = rSoundManager.I.MasterVolumeBgm;
			IsReady = true;
		}

		public void LoadSync(rDataBuffer data)
		{
			Unload();
			_bgm = new Bgm(data.bytes);
			_player = rSoundManager.I.GetBgmPlayer(_bgm);
			this.Volume = rSoundManager.I.MasterVolumeBgm;
			IsReady = true;
		}

		/// <summary>
		/// リソースの解放
		/// </summary>
		public void Unload()
		{
			// Both fields are set together in LoadSync, so checking _bgm alone decides whether
			// there is anything to release.
			if (_bgm != null)
			{
				_bgm.Dispose();
				_player.Dispose();

				_bgm = null;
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
				// Loop is copied only here, so changing it during playback takes effect on the
				// next Play.
				_player.Loop = this.Loop;
				_player.Play();
			}
		}

		/// <summary>
		/// 停止
		/// </summary>
		public void Stop()
		{
			// Like Play, these do nothing while no sound is loaded.
			if (_player != null) { _player.Stop(); }
		}

        /// <summary>
        /// 一時停止
        /// </summary>
		public void Pause()
		{
			if (_player != null) { _player.Pause(); }
		}

        /// <summary>
        /// 再開
        /// </summary>
		public void Resume()
		{
			if (_player != null) { _player.Resume(); }
		}
	}
}
