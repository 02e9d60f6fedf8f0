// Stand-in for the PlayStation Mobile SDK runtime (Sce.PlayStation.Core.Audio): sounds load from a file
// that must exist or from bytes, and their players keep status, volume and loop; no sound is made.
using System;
using System.IO;

namespace Sce.PlayStation.Core.Audio
{
	public enum BgmStatus { Stopped, Playing, Paused }
	public enum SoundStatus { Stopped, Playing }

	public class Bgm : IDisposable
	{
		public byte[] Data { get; private set; }
		public Bgm(string filename) : this(File.ReadAllBytes(filename)) { }
		public Bgm(byte[] data) { Data = data; }
		public BgmPlayer CreatePlayer() { return new BgmPlayer(); }
		public void Dispose() { }
	}

	public class BgmPlayer : IDisposable
	{
		public BgmStatus Status { get; private set; }
		public float Volume { get; set; }
		public bool Loop { get; set; }
		public bool IsDisposed { get; private set; }

		public BgmPlayer() { Volume = 1.0f; }
		/// <summary>
		/// Play only sets Status, which stays Playing until Stop or Dispose. The SDK's player
		/// returns to Stopped when a track that does not loop ends.
		/// </summary>
		public void Play() { Status = BgmStatus.Playing; }
		public void Stop() { Status = BgmStatus.Stopped; }
		public void Pause() { if (Status == BgmStatus.Playing) Status = BgmStatus.Paused; }
		public void Resume() { if (Status == BgmStatus.Paused) Status = BgmStatus.Playing; }
		public void Dispose() { Status = BgmStatus.Stopped; IsDisposed = true; }
	}

	public class Sound : IDisposable
	{
		public byte[] Data { get; private set; }
		public Sound(string filename) : this(File.ReadAllBytes(filename)) { }
		public Sound(byte[] data) { Data = data; }
		public SoundPlayer CreatePlayer() { return new SoundPlayer(); }
		public void Dispose() { }
	}

	public class SoundPlayer : IDisposable
	{
		public SoundStatus Status { get; private set; }
		public float Volume { get; set; }
		public bool Loop { get; set; }

		public SoundPlayer() { Volume = 1.0f; }
		public void Play() { Status = SoundStatus.Playing; }
		public void Stop() { Status = SoundStatus.Stopped; }
		public void Dispose() { Status = SoundStatus.Stopped; }
	}
}
