using System;
using Sce.PlayStation;
using Sce.PlayStation.Core;


namespace Alvanix.rLib
{
	/// <summary>
	/// セーブデータのバージョン情報を正規化するためのインターフェイス
	/// </summary>
	public interface rISaveData
	{
		/// <summary>
		/// バージョンごとの暫定変更
		/// </summary>
		/// <param name="version">Version of application.</param>
		void Normalize(string version);
	}
}
