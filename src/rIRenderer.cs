namespace Alvanix.rLib
{
    /// <summary>
	/// 描画インターフェイス
	/// </summary>
    public interface rIRenderer : System.IDisposable
    {
        /// <summary>
        /// レンダリング
        /// </summary>
        void Render();
    }
}
