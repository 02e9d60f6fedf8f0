/*
 * A reference-counted holder for one disposable resource, as rResourceManager stores it. The count
 * starts at 1. AddRef raises it, and Release lowers it, disposing and dropping Data once it
 * reaches zero or below and returning the new count.
 */
using System;

namespace Alvanix.rLib
{
	internal class rResource<T> : rIResource<T>
			where T :  class, IDisposable
	{
		public T Data { get; private set; }
		public int Group { get; private set; }
		public string Name { get; private set; }
		public bool CreateFlag { get; private set; }


		/// <summary>
		/// Starts at 1 for the registration that creates the holder.
		/// </summary>
		protected int _refCnt = 1;

		public rResource(string name, T data, int group, bool create )
		{
			this.Data = data;
			this.Group = group;
			this.Name = name;
			this.CreateFlag = create;
		}

		~rResource()
		{
			// The finalizer only drops the reference and does not dispose Data.
			this.Data = null;
		}

		public void AddRef()
		{
			++_refCnt;
		}

		public int Release()
		{
			int ret;
			ret = --_refCnt;

			if( ret <= 0 )
			{
				Data.Dispose();
				Data = null;
			}

			return ret;
		}

	}
}
