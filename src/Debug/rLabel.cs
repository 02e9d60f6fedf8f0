
/*
 * A text-only item: on decide input it runs its action and consumes the input, and otherwise it
 * does nothing.
 */
namespace Alvanix.rLib.Debug
{
	public class rLabel : rComponent
	{
		public rLabel(string name)
			: base(name)
		{
		}

		public override void Update(float delta)
		{
		}

		public override bool Controll(rIBasicInput input)
		{
			if (input.IsDecide())
			{
				OnAction();
				input.Use();
			}
			return true;
		}

		public override rRect OpenParent(rVector3 pos)
		{
			return base.OpenParent(pos);
		}

	}
}
