/*
 * Describes a factory that creates a resource from a name and a group, and destroys a given object
 * identified by the same name and group.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.UI;
using Sce.PlayStation.Core.Environment;


namespace Alvanix.rLib
{
	/// <summary>
	/// リソースファクトリーインターフェース
	/// </summary>
	/// <typeparam name="T">t.</typeparam>
	public interface rIResourceFactory<out T>
	{
		T Create(string name, string group);
		void Destroy(object data, string name, string group);
	}
}
