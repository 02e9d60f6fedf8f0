/*
 * A handle that fetches resources through rResourceManager under one group and records each
 * successful fetch, so Free() releases exactly those references. Constructing a tag registers it
 * in its group, which lets FreeGroup free it. Free() also unregisters the tag, and the finalizer
 * calls Free().
 */
using System;
using System.Collections.Generic;

namespace Alvanix.rLib 
{
    //! リソースタグを管理したい
	public class rResourceTag
	{
		public long SerialNumber { get; private set; }

		private string _group;
		static long sSerialNumber;

		private List<rResourceInfo> _list = new List<rResourceInfo>();

		//! @brief リソースタグを生成する。
		public rResourceTag( string group )
		{
			// Serial numbers count up from 1 across all tags.
			SerialNumber = ++sSerialNumber;
			_group = group;
            
			rResourceManager.I.AddTagGroup( this, group );
		}

		~rResourceTag()
		{
			Free();
		}

        //! @brief リソースタグに登録されているリソースを取得する。
		public T Get< T >( string name ) where T : class, IDisposable
		{
			// Recorded only when the manager returns the resource, so Free releases only what was
			// obtained.
			T res = rResourceManager.I.Get<T>( name, _group );
			if( res != null ) _list.Add( new rResourceInfo( name, typeof( T ) ) );
			return res;
		}

		//! @brief ファイル中の指定したIDのリソース取得
		public T Get<T>( int id, string resourceManageName )
			where T : class, IDisposable
		{
			ResDataAndBindNo info = rResourceFileManager.I.GetData( id, resourceManageName );

			if( info.data.Name == null )
				return null;
			return Get<T>( info.data.Name );
		}
		
        //! @brief リソースタグに登録されているリソースを解放する。
		public bool Free<T>( string name )
		{
			// One matching record is removed whether or not the manager finds the resource.
			_list.Remove( new rResourceInfo( name, typeof( T ) ) );
			return rResourceManager.I.Free<T>( name, _group );
		}

        //! @brief ファイル中の指定したIDのリソースを開放する
		public bool Free<T>( int id, string resourceManageName )
			where T : class, IDisposable
		{
			ResDataAndBindNo info = rResourceFileManager.I.GetData( id, resourceManageName );

			if( info.data.Name == null )
				return false;

			return Free<T>( info.data.Name );
		}

        //! @brief 現在リソースタグに割り当てられているすべてのリソースを解放する。
		public int Free ()
		{
			// Returns the number of records, not the number of successful frees; a second call
			// returns 0.
			int ret = _list.Count;
			foreach( var sample in _list )
			{
				rResourceManager.I.Free (sample.name, _group, sample.type);
			}
			_list.Clear ();
			// Runs after the list is cleared. RemoveTagGroup deletes the group once it holds no
			// tags and no resources.
			rResourceManager.I.RemoveTagGroup( this, _group );
			return ret;
		}
	}
}
