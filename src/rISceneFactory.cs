using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;


namespace Alvanix.rLib
{
	public interface rISceneFactory
	{
		/// <summary>
		/// シーンを生成
		/// </summary>
		/// <param name="sceneNo">シーン番号</param>
		rIScene Create(int sceneNo);
	}
}
