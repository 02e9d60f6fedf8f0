/*
 * Answers each input query by invoking the delegate subscribed for it.
 */
using System;

namespace Alvanix.rLib
{
	public	class	rBasicInput : rIBasicInput
	{
		public	event	Func<bool>				IsUpHndl;
		public	event	Func<bool>				IsDownHndl;
		public	event	Func<bool>				IsLeftHndl;
		public	event	Func<bool>				IsRightHndl;
		public	event	Func<bool>				IsDecideHndl;
		public	event	Func<bool>				IsCancelHndl;
		public	event	Action					UseHndl;
		
		/// <summary>
		/// Each call needs a subscriber first, since an event with none is null and invoking it
		/// throws; with several subscribers, the last one's result is returned.
		/// </summary>
		public	bool	IsUp()			{	return	IsUpHndl();				}
		public	bool	IsDown()		{	return	IsDownHndl();			}
		public	bool	IsLeft()		{	return	IsLeftHndl();			}
		public	bool	IsRight()		{	return	IsRightHndl();			}
		public	bool	IsDecide()		{	return	IsDecideHndl();			}
		public	bool	IsCancel()		{	return	IsCancelHndl();			}
		public	void	Use()			{			UseHndl();				}
	}
}
