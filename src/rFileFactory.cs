namespace Alvanix.rLib
{
	/// <summary>
	/// Makes the rFile of a name under the root for rResourceManager.
	/// </summary>
	public class rFileFactory : rIResourceFactory<rFile>
	{
		public static rFileFactory I { get; private set; }

		public static void CreateInstance( string rootDir )
		{
			I = new rFileFactory( rootDir );
		}

		private string _rootDir;

		private rFileFactory( string rootDir )
		{
			_rootDir = rootDir;
		}

		/// <summary>
		/// Null when the file cannot be opened.
		/// </summary>
		public rFile Create( string name, string group )
		{
			var file = new rFile();
			if( !file.OpenWait( _rootDir + name ) )
			{
				return null;
			}
			return file;
		}

		public void Destroy( object data, string name, string group )
		{
			( (rFile)data ).Dispose();
		}
	}
}
