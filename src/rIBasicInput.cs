/*
 * Abstracts input as up, down, left, right, decide and cancel checks, plus a Use method.
 */
namespace Alvanix.rLib
{
	public interface rIBasicInput
	{
		bool IsUp();
		bool IsDown();
		bool IsLeft();
		bool IsRight();
		bool IsDecide();
		bool IsCancel();

		void Use();
	}
}
