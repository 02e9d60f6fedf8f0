namespace Alvanix.rLib {
	/// <summary>
	/// ローカル座標側で持つBoundsで管理する
	/// </summary>
	public class rCollider {
		public rRect rect;
		
		public rCollider() {
		}
	}
}
