namespace Alvanix.rLib
{
	/// <summary>
	/// Makes the rResourceFile of a name listed in rResourceFileManager; its archive is got through
	/// rResourceManager in the factory's own group, so archives are shared and counted, and each
	/// reference is freed once, by Destroy.
	/// </summary>
	public class rResourceFileFactory : rIResourceFactory<rResourceFile>
	{
		private const string BindGroup = "rResourceFileFactory";

		public static rResourceFileFactory I { get; private set; }

		/// <summary>
		/// Archives are opened under rootDir by rBindFileFactory.
		/// </summary>
		public static void CreateInstance( string rootDir )
		{
			I = new rResourceFileFactory();
		}

		/// <summary>
		/// Null when the name is not listed or its archive cannot be opened.
		/// </summary>
		public rResourceFile Create( string name, string group )
		{
			ResDataAndBindNo info = rResourceFileManager.I.GetData( name );
			if( info.data.Name == null )
			{
				return null;
			}
			rBindFile bind = rResourceManager.I.Get<rBindFile>( info.data.BindName, BindGroup );
			if( bind == null )
			{
				return null;
			}
			return new rResourceFile( bind, info.data, info.bindNo );
		}

		/// <summary>
		/// Releases the archive the resource was read from.
		/// </summary>
		public void Destroy( object data, string name, string group )
		{
			ResDataAndBindNo info = rResourceFileManager.I.GetData( name );
			if( info.data.Name != null )
			{
				rResourceManager.I.Free<rBindFile>( info.data.BindName, BindGroup );
			}
		}
	}
}
