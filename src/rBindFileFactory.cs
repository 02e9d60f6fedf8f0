namespace Alvanix.rLib
{
	/// <summary>
	/// Makes the rBindFile of an archive name under the root for rResourceManager.
	/// </summary>
	public class rBindFileFactory : rIResourceFactory<rBindFile>
	{
		public static rBindFileFactory I { get; private set; }

		public static void CreateInstance( string rootDir )
		{
			I = new rBindFileFactory( rootDir );
		}

		private string _rootDir;

		private rBindFileFactory( string rootDir )
		{
			_rootDir = rootDir;
		}

		/// <summary>
		/// Null when the archive cannot be opened.
		/// </summary>
		public rBindFile Create( string name, string group )
		{
			var file = new rBindFile();
			if( !file.OpenWait( _rootDir + name ) )
			{
				return null;
			}
			return file;
		}

		public void Destroy( object data, string name, string group )
		{
			( (rBindFile)data ).Dispose();
		}
	}
}
