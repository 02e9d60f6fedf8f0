/*
 * A shared registry of reference-counted resources keyed by name plus type name. Factories create
 * missing resources on demand, and groups record what was fetched under each group name so it can
 * be released in bulk. Get returns a cached resource with its count raised, or asks the factory
 * registered for the type's simple name and stores the result; either way, a successful fetch is
 * listed in the group. Free drops one reference and one group entry. When the count reaches zero
 * the entry is removed, and if a factory created it, that factory destroys it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvanix.rLib
{
	//! 汎用リソース管理
	public class rResourceManager : IDisposable
	{
		private class GroupData
		{
			public List<rResourceInfo> _resources = new List<rResourceInfo>();
			public List<rResourceTag> _tags = new List<rResourceTag>();
		}
		private static rResourceManager _sInstance;

		protected Dictionary<string, rIResource<object>> _dataDic;
		protected Dictionary<string, rIResourceFactory<object>> _factoryDic;
		private Dictionary<string, GroupData> _groupDic;

		//! @brief インスタンスを取得する
		public static rResourceManager I
		{
			get
			{
				if (_sInstance == null)
				{
					_sInstance = new rResourceManager();
				}
				return _sInstance;
			}
		}

		// @biref コンストラクタ
		private rResourceManager()
		{
			this._dataDic = new Dictionary<string, rIResource<object>>();
			this._factoryDic = new Dictionary<string, rIResourceFactory<object>>();
			this._groupDic = new Dictionary<string, GroupData>();
		}


		/// @brief 汎用リソースファイル読み込みシステムの初期化
		public void Initialize( string rootDir )
		{
			// Registers the file factory under "rFile", so Get<rFile> can create files after this
			// call.
			rFileFactory.CreateInstance( rootDir );
			I.AddFactory<rFile>( rFileFactory.I );
		}
		
		
		/// @brief 解放処理
		public void Dispose()
		{
		}
		
		//! @brief 管理用ファイルの表示
		[System.Diagnostics.Conditional("DEBUG")]
		public void Print()
		{
			foreach( var sample in _dataDic )
			{
			}
			
			foreach( var sample in _groupDic )
			{
			}
			
		}
		/// @brief データが存在するも確認する
		public bool Find<T>( string name )
			where T : class, IDisposable
		{
			// The key combines the name and the type name, so one name can hold one entry per
			// type.
			if( _dataDic.ContainsKey( GetDataName( name, typeof( T ) ) ) )
			{
				return true;
			}
			return false;
		}
		
		/// @brief 指定した名前のリソースを取得する
		/// @biref name		リソースの名前
		/// @biref group	属するグループ
		public T Get<T>( string name, string group )
			where T : class, IDisposable
		{
			T res = null;
			
			//作成済みかどうか
			rIResource<object> re;
			if( _dataDic.TryGetValue( GetDataName(name, typeof(T)), out re ) )
			{
				rIResource<T> resource = re as rIResource<T>;
				// Every cache hit adds a reference, so every Get needs a matching Free.
				resource.AddRef();
				res = resource.Data;
			}
			else
			{
				rIResourceFactory<object> factory = null;
				T t = null;
				// Looked up by typeof(T).Name, the same key AddFactory stores under.
				if( _factoryDic.TryGetValue( typeof(T).Name, out factory ) )
				{
					t = factory.Create(name, group) as T;
					if( t != null )
					{
						// create true marks the entry as factory-made, so Free later hands it back
						// to factory.Destroy. The count of 1 accounts for this Get.
						Set<T>( name, t, group, true, true );
					}
				}
				res = t;
			}
				
			if( res != null )
			{
				// A group entry is added for every successful Get, so a name fetched twice under
				// one group is listed twice, matching its two references.
				AddGroup( name, group, typeof(T) );
			}
			return res;
		}
		
		/// @brief RESファイルからリソースを取得する。
		/// @int id リソースナンバー
		/// @int resourceManageName RESファイルの管理名
		/// @int group グループ名
		public T Get<T>( int id, string resourceManageName, string group )
            where T : class, IDisposable
		{
			ResDataAndBindNo info = rResourceFileManager.I.GetData( id, resourceManageName );
			
			// An unknown id yields a null name, and the call returns null without touching the
			// cache.
			if( info.data.Name == null )
			{
				return default(T);
			}
			
			return Get<T>( info.data.Name, group );
		}

		/// @brief リソースを登録する
		public T Set<T>( string name, T data, string group, bool overwrite )
            where T : class, IDisposable
		{
			return this.Set<T>( name, data, group, overwrite, false );
		}

		/// @brief リソースを登録する
		protected T Set<T>( string name, T data, string group, bool overwrite, bool create )
			where T : class, IDisposable
		{
			string dataName = GetDataName(name, typeof(T));
			
			if( _dataDic.ContainsKey(dataName) && overwrite == false )
			{
				//上書き許可しない場合は終了。
				return default(T);
			}
		
			// The group argument is not stored: Group is 0, groups are tracked in _groupDic, and
			// Set alone adds to no group. When overwriting, the old entry is replaced as is,
			// without being released.
			rIResource<T> res = new rResource<T>( name, data, 0, create );
			_dataDic[dataName] = res;
			
			// Returns the data that was passed in.
			return res.Data;
		}

		//! @brief リソースを解放する
		public bool Free<T>( string name, string group )
		{
			return this.Free(name, group, typeof(T));
		}
		
		//! @brief リソースを解放する
		public bool Free<T>( int id, string resourceManageName, string group )
			where T : class, IDisposable
		{
			ResDataAndBindNo info = rResourceFileManager.I.GetData( id, resourceManageName );
			
			if( info.data.Name == null )
			{
				return false;
			}
			
			return Free<T>( info.data.Name, group );
		}

		//! @brief リソースを解放する
		public int FreeGroup( string group )
		{
			GroupData gdata = null;
			int ret = 0;
			// ret counts what the tags freed plus this group's own resource entries.
			if( _groupDic.TryGetValue( group, out gdata ) )
			{
				// The tags are freed while the group is still listed, so their frees take their
				// entries out of the group's list; the group is removed after.
				for( int i = gdata._tags.Count - 1; i >= 0; --i )
				{
					ret += gdata._tags[i].Free();
				}
				gdata._tags.Clear();
				// The group is removed before the resource loop, so Free no longer finds it and
				// does not shorten gdata._resources while it is indexed below.
				_groupDic.Remove( group );
				ret += gdata._resources.Count;

				for( int i =0; i < gdata._resources.Count; ++i )
				{
					Free( gdata._resources[i].name, group, gdata._resources[i].type );
				}
			}

			return ret;
		}

		/// @brief リソースファクトリを登録する
		public bool AddFactory<T>( rIResourceFactory<T> fac )
		{
			// One factory per simple type name; a second registration returns false and the first
			// factory stays.
			string key = typeof(T).Name;
			if( _factoryDic.ContainsKey( key ) )
			{
				return false;
			}

			_factoryDic.Add( key, fac as rIResourceFactory<object> );
			return true;
		}

		internal bool Free( string name, string group, Type type )
		{
			bool ret = false;
			rIResource<object> res = null;
			string dataName = GetDataName( name, type );

			if( _dataDic.TryGetValue( dataName, out res ) )
			{
				// Captured before Release, because Release sets Data to null at zero, and Destroy
				// still needs the object.
				Object data = res.Data;
				if( res.Release() <= 0 )
				{
					_dataDic.Remove( dataName );
					rIResourceFactory<object> factory = null;
					if( res.CreateFlag && _factoryDic.TryGetValue( type.Name, out factory ) )
					{
						factory.Destroy( data, name, group );
					}
				}
				// True whenever an entry was found, even if references remain.
				ret = true;
			}

			GroupData gdata = null;
			if( _groupDic.TryGetValue( group, out gdata ) )
			{
				// Removes the first matching entry, even when the cache held nothing under that
				// name.
				gdata._resources.Remove( new rResourceInfo( name, type ) );
				if( gdata._resources.Count <= 0 && gdata._tags.Count <= 0 )
				{
					//空っぽならグループを殺す。
					_groupDic.Remove( group );
				}
			}

			return ret;
		}

		/// <summary>
		/// Takes an already combined key and leaves groups and factories untouched.
		/// </summary>
		protected bool Freeb( string name, string group )
		{
			//プロパティから消す
			rIResource<object> res = null;
			if( !_dataDic.TryGetValue( name, out res ) )
			{
				return false;
			}

			if( res.Release() <= 0 )
			{
				_dataDic.Remove( name );
			}
			return true;
		}

		internal void AddTagGroup( rResourceTag tag, string group )
		{
			GroupData gdata = null;
			if( _groupDic.TryGetValue( group, out gdata ) )
			{
				gdata._tags.Add( tag );
				return;
			}

			// A group is created on its first tag, as AddGroup does on its first resource.
			gdata = new GroupData();
			gdata._tags.Add( tag );
			_groupDic.Add( group, gdata );
		}

		internal void RemoveTagGroup( rResourceTag tag, string group )
		{
			GroupData gdata = null;
			if( _groupDic.TryGetValue (group, out gdata)) 
			{
				gdata._tags.Remove( tag );
				if( gdata._tags.Count <= 0 && gdata._resources.Count <= 0 ) 
				{
					_groupDic.Remove( group );
				}
			}
		}

		/// @brief グループにリソースを追加する
		private void AddGroup( string name, string group, Type type )
		{
			GroupData gdata = null;
			rResourceInfo info = new rResourceInfo( name, type );
			if( _groupDic.TryGetValue( group, out gdata ) )
			{
				gdata._resources.Add( info );
				return;
			}

			gdata = new GroupData();
			gdata._resources.Add( info );
			_groupDic.Add( group, gdata );
		}

		/// @brief データ名を生成する
		private string GetDataName( string name, Type type )
		{
			// For example, "hero" with rTexture gives "herorTexture"; no separator is inserted.
			return name + type.Name;
		}
	}
}
