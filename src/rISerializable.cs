/*
 * Describes a versioned object that writes itself to a stream and reads itself back from one.
 */
using System;
using System.IO;

namespace Alvanix.rLib
{
	public interface rISerializable
	{
		short Version { get; set; }
		void Serialize(Stream dest);
		void Deserialize(Stream src);
	}
}
