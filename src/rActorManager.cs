/*
 * Gathers registered actors' Update methods into one multicast delegate and calls them all with
 * the frame delta.
 */
using System;

namespace Alvanix.rLib
{
	public class rActorManager
	{
		public bool Regist(rIActor actor, int priority)
		{
			_actions += actor.Update;
			return true;
		}
		public bool Remove(rIActor actor)
		{
			_actions -= actor.Update;
			return true;
		}

		public void Update(float delta)
		{
			if (_actions != null) _actions(delta);
		}

		Action<float> _actions;
	}
}
