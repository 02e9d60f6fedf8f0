/*
 * Coordinates sound loading and playback through one instance created by CreateInstance and
 * reached through I. Loads whose file is not yet read are queued, and Update must run regularly to
 * finish them, optionally playing each sound once loaded. The manager keeps a single BgmPlayer
 * that it replaces on every request, and it tracks the current BGM so that master BGM volume
 * changes and BGM stop, pause and resume reach it. SE and voice master volumes are only stored,
 * for sounds to read when they load.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Audio;

namespace Alvanix.rLib
{
	/// <summary>
	/// A sound manager.
	/// </summary>
	public class rSoundManager : IDisposable
    {
		// 構造体 ----------------------------------------/
        private struct LoadData
        {
            /// <summary>
            /// A pending load: the sound to fill, the file being read, whether to play once loaded,
            /// and the force flag to use for that play.
            /// </summary>
            public rSound sound;
            public rIFile file;
            public bool isPlay;
            public bool isForce;

            public LoadData(rSound snd, rIFile file, bool play, bool force)
            {
                sound = snd;
                this.file = file;
                isPlay = play;
                isForce = force;
            }
        }

		// インスタンス ---------------------------------/
		public static rSoundManager I { get; private set; }

		/// <summary>
		/// インスタンスの作成
		/// </summary>
		public static void CreateInstance()
		{
			// Later calls keep the existing instance and its volumes.
			if (I == null) {
				I = new rSoundManager();
			}
		}

		/// <summary>
		/// インスタンスの破棄
		/// </summary>
		public static void DestroyInstance()
		{
			// Disposes the BGM player and clears I. A following CreateInstance builds a new
			// manager with all volumes back at 1.0.
			if (I != null) {
				I.Dispose();
				I = null;
			}
		}

		// 変数 ------------------------------------------/
        private List<LoadData> _loadList = new List<LoadData>();

		// サウンド関連
		private BgmPlayer _bgmPlayer;
		private rSound _currentBgm;

		/// <summary>
		/// Master volumes start at full volume, 1.0.
		/// </summary>
		private float _masterVolumeBgm = 1.0f;
		private float _masterVolumeSE = 1.0f;
		private float _masterVolumeVoice = 1.0f;

		// プロパティ ------------------------------------/

		// BGMのマスターボリューム(※ゲーム側で管理するため、いつでも変更可能)
		public float MasterVolumeBgm { 
			set {
				_masterVolumeBgm = value;
				// Only the current BGM is updated right away. Other BGM sounds pick up the value
				// at their next load.
				if (_currentBgm != null) {
					_currentBgm.Volume = _masterVolumeBgm;
				}
			}
			get { return _masterVolumeBgm; }
		}

		// SEのマスターボリューム
		public float MasterVolumeSE { 
			set { _masterVolumeSE = value; }
			get { return _masterVolumeSE; }
		}

		// ボイスのマスターボリューム
		public float MasterVolumeVoice {
			set { _masterVolumeVoice = value; }
			get { return _masterVolumeVoice; }
		}

		/// <summary>
		/// 現在のBGM
		/// </summary>
		public rSound currentBgm {
			get { return _currentBgm; }
		}

		// 標準メソッド ---------------------------------/
		/// <summary>
		/// コンストラクタ
		/// </summary>
		private rSoundManager()
		{
		}

		/// <summary>
		/// BGMPlayerを取得
		/// </summary>
		public BgmPlayer GetBgmPlayer(Bgm bgm)
		{
			// Disposing the previous player first keeps at most one BGM player from this manager
			// alive at a time.
			if (_bgmPlayer != null) {
				_bgmPlayer.Dispose();
				_bgmPlayer = null;
			}
			_bgmPlayer = bgm.CreatePlayer();
			return _bgmPlayer;
		}

		/// <summary>
		/// 破棄
		/// </summary>
		public void Dispose()
		{
			if (_bgmPlayer != null) {
				_bgmPlayer.Dispose();
				_bgmPlayer = null;
			}
		}

		/// <summary>
		/// サウンドの読み込み
		/// </summary>
		public void Load(rSound snd, rIFile file, bool play)
		{
            // A file that has already been read is loaded now. Otherwise reading starts and the
            // entry is queued without play, to be completed in Update.
            if (file.isReady)
            {
                snd.LoadSync(file.Buffer);
            }
            else
            {
                file.ReadAll();

                _loadList.Add(new LoadData(snd, file, false, false));
            }
		}

        /// <summary>
        /// 音源を読み込んで再生する
        /// </summary>
        /// <param name="snd"></param>
        /// <param name="file"></param>
        /// <param name="force"></param>
        public void LoadAndPlay(rSound snd, rIFile file, bool force)
        {
            // A file already in error is skipped entirely: nothing is loaded, played or queued.
            if (file.error) { return; }

            if (file.isReady)
            {
                snd.LoadSync(file.Buffer);

                Play(snd, force);
            }
            else
            {
                file.ReadAll();

                _loadList.Add(new LoadData(snd, file, true, force));
            }
        }

        /// <summary>
        /// サウンドデータの解放
        /// </summary>
        public void Unload(rSound snd)
        {
            // Disposes the sound rather than calling its Unload. Null is ignored.
            if (snd != null)
            {
                snd.Dispose();
            }
        }

		// 再生処理 -------------------------------------/

		/// <summary>
		/// 再生
		/// </summary>
		public void Play(rSound snd, bool force)
		{
			// サウンドタイプで分岐
            if (snd.Type == SoundType.BGM)
            {
                // 再生中のBGMと同じならスルー
                if (force || _currentBgm != snd || !snd.IsPlaying)
                {
                    // Without force, playing the BGM that is already playing does nothing, so it
                    // does not restart from the beginning.
                    snd.Play();
                    // The previously current BGM is not stopped here. Recording the new sound lets
                    // MasterVolumeBgm, Stop, Pause, Resume and IsPlayBGM act on it.
                    _currentBgm = snd;
                }
            }
            else
            {
                // Without force, an SE that is already playing is left running rather than
                // restarted. With force, Play is called again.
                if (force || !snd.IsPlaying) { snd.Play(); }
            }
		}

		/// <summary>
		/// 停止
		/// </summary>
		public void Stop(rSound snd)
		{
			// Null is ignored here, unlike in Play, Pause and Resume.
			if (snd == null) { return; }

            if (snd.Type == SoundType.BGM)
			{
				// Stopping a BGM that is not the current one does nothing, and the current BGM
				// stays recorded after it is stopped.
				if (_currentBgm == snd)
				{
					snd.Stop();
				}
			}
			else
			{
				snd.Stop();
			}
		}

		/// <summary>
		/// 一時停止(BGMのみ)
		/// </summary>
		public void Pause(rSound snd)
		{
            // For sounds other than BGM, pausing is a plain Stop, and Resume later calls Play on
            // them again.
            if (snd.Type == SoundType.BGM)
			{
				if (_currentBgm == snd)
				{
					(snd as rBgmSound).Pause();
				}
			}
			else
			{
				snd.Stop();
			}
		}

		/// <summary>
		/// 再開(BGMのみ)
		/// </summary>
		public void Resume(rSound snd)
		{
            if (snd.Type == SoundType.BGM)
            {
                if (_currentBgm == snd)
                {
                    (snd as rBgmSound).Resume();
                }
            }
            else
            {
                snd.Play();
            }
		}

		/// <summary>
		/// 指定したサウンドがBGMとして再生されているか？
		/// </summary>
		public bool IsPlayBGM(rSound snd)
		{
			// Compares references only, so this still returns true after Stop, because stopping
			// does not clear the current BGM.
			return (_currentBgm == snd);
		}

        /// <summary>
        /// アップデート
        /// </summary>
        public void Update(float delta)
        {
            // i advances only when an entry stays, because RemoveAt shifts later entries down.
            // With entries A, B, C where A is ready, A is removed and index 0 then holds B, which
            // is checked next.
            for (int i = 0; i < _loadList.Count; )
            {
                var ld = _loadList[i];

                if (ld.file.isReady)
                {
                    // ロード完了
                    ld.sound.LoadSync(ld.file.Buffer);

                    if (ld.isPlay)
                    {
                        // Uses the force flag captured when the load was queued.
                        Play(ld.sound, ld.isForce);
                    }

                    _loadList.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
        }
	}
}
