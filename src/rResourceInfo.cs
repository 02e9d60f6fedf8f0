/*
 * A name-and-type pair. As a struct it uses default field equality, so List.Remove finds an entry
 * whose name and type both match.
 */
using System;

namespace Alvanix.rLib
{
	//! リソースの名前と型の組
	internal struct rResourceInfo
	{
		public string name;
		public Type type;

		public rResourceInfo( string name, Type type )
		{
			this.name = name;
			this.type = type;
		}
	}
}
