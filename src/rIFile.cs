/*
 * Describes a disposable file reader that exposes its contents as a buffer, bytes or text,
 * together with progress and error state. rSoundManager calls ReadAll and then polls isReady on
 * each update, reading Buffer once it turns true.
 */
using System;
using System.Collections;
using System.Collections.Generic;


namespace Alvanix.rLib
{
	/// <summary>
	/// ファイルインターフェイス
	/// </summary>
	public interface rIFile : IDisposable
	{
		string name { get; }
		rDataBuffer Buffer { get; }
		byte[] bytes { get; }
		string text { get; }
		long length { get; }
		bool isOpen { get; }
		bool isReading { get; }
		bool isReady { get; }
		bool error { get; }
		string errorMsg { get; }
		float progress { get; }

		bool Open(string name);
		bool ReadAll();

		bool OpenWait(string name); //!< 終了待ちオープン
		int ReadWait(byte[] buffer, int pos, int size); //!< 終了待ちRead
		bool ReadAllWait(); //!< 終了待ちリードオール
        IEnumerator ReadYield(string name); //!< コルーチンで読み込み

		void Close();
	}
}
