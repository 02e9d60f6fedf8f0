/*
 * Describes a scene's lifecycle calls: update, render, load, unload, pause, restart and backup.
 */
namespace Alvanix.rLib
{
	public interface rIScene
	{
		bool Update(float delta);
		bool Render();
		bool Load(object data);
		bool Unload();
		bool Puase();
		bool Restart();
		object Backup();	//!< バックアップ
	}
}
