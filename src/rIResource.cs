/*
 * Describes a named, grouped resource whose references are managed through AddRef and Release.
 */
namespace Alvanix.rLib
{
	public interface rIResource<out T>
	{
		T Data { get;  }
		int Group { get;  }
		string Name { get;  }
		bool CreateFlag { get;  }
		void AddRef();
		int Release();
	}
}
