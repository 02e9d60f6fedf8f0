/*
 * Declares contracts for records that fill themselves from a byte array at a start offset, and for
 * a covariant database that loads them by file name or rIFile and returns one by number.
 */
using System;
using Sce.PlayStation.Core;


namespace Alvanix.rLib
{
	/// <summary>
	/// イニシャライズインターフェース
	/// </summary>
	public interface rIDatabaseData
	{
		void Initialize(byte[] data, int start);
	}

	/// <summary>
	/// データベースインターフェイス
	/// </summary>
	/// <typeparam name="Type">Type.</typeparam>
	public interface rIDatabase<out Type>
	{
		Type[] DB { get; }
		int Length { get; }
		bool IsLoading { get; }
		bool IsLoaded { get; }

		Type GetData(int no);
		void LoadData(string fname);
		void LoadData (rIFile file);
		void LoadDataSync(string fname);
		void LoadDataSync (rIFile file);
		void UnloadData();
	}
}
