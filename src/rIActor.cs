namespace Alvanix.rLib
{
	/// <summary>
	/// アクターインターフェイス
	/// </summary>
	public interface rIActor
	{
		/// <summary>
		/// アップデート
		/// </summary>
		void Update(float delta);
	}
}
