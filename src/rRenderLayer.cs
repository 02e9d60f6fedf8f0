/*
 * Draws a set of renderers in ascending priority order under an optional camera of its own. Render
 * saves the global camera, swaps in this layer's camera if one is set, runs the pre hook, draws
 * the children, runs the post hook, and then restores the camera. Children are added with a
 * priority and tag, and can be removed by reference or by tag.
 */
using System;
using System.Collections.Generic;
using GL = Sce.PlayStation.Core.Graphics.GraphicsContext;


namespace Alvanix.rLib
{
	public class rRenderLayer : rIRenderer, IDisposable
	{
		public System.Action PreRenderProc  { get; set; }
		public System.Action PostRenderProc { get; set; }


		public rCamera Camera
		{
			get;
			set;
		}
		
		public bool IsVisible
		{
			get;
			set;
		}
		
		
		private class RenderData : IDisposable
		{
			public rIRenderer renderer;
			public int        priority;
			public string     tag;
			
			public RenderData(rIRenderer r, int p, string t)
			{
				renderer = r;
				priority = p;
				tag = t;
			}
			
			public void Dispose()
			{
				if (renderer != null) {
					renderer.Dispose();
				}
			}
		}
		private LinkedList<RenderData> _renderList = new LinkedList<RenderData>();
		
		
		
		public rRenderLayer(string name)
		{
			IsVisible = true;
		}
		
		~rRenderLayer()
		{
			Dispose();
		}
		
		/// <summary>
		/// Disposes every registered renderer before clearing the list.
		/// </summary>
		public void Dispose()
		{
			foreach (RenderData rd in _renderList) {
				rd.renderer.Dispose();
			}
			_renderList.Clear();
		}

		
		public void Render()
		{
			if (!IsVisible) {
				return;
			}
			
			// Restoring this backup at the end keeps the layer's camera limited to its hooks and
			// children.
			rCamera backup = rGraphics.I.Camera;
			if (Camera != null) {
				rGraphics.I.Camera = Camera;
			}
		
			// 描画前
			if (PreRenderProc != null) {
				PreRenderProc();
			}
			
			
			// 子を描画
			RenderChild();
			
			
			// 描画後
			if (PostRenderProc != null) {
				PostRenderProc();
			}
			
			rGraphics.I.Camera = backup;
		}
		
		
		// 子の登録/削除
		public bool Regist(rIRenderer r, int priority, string tag)
		{
			if (r == null) {
				return false;
			}
			
			// Scans from the tail for the last child whose priority is at or below the new one and
			// inserts after it. This keeps the list ascending, with equal priorities in
			// registration order. Example: 0, 5, 10 plus a new 5 gives 0, 5, new 5, 10. If no such
			// child exists, the new one goes first.
			LinkedListNode<RenderData> node = _renderList.Last;
			for ( ; node != null; node = node.Previous) {
				if (node.Value.priority <= priority) {
					break;
				}
			}
			if (node != null) {
				_renderList.AddAfter(node, new RenderData(r, priority, tag));
			}
			else {
				_renderList.AddFirst(new RenderData(r, priority, tag));
			}
			return true;
		}
		
		public bool Remove(rIRenderer r)
		{
			if (r == null) {
				return false;
			}
			
			bool ret = false;
			LinkedListNode<RenderData> node = _renderList.First;
			while (node != null) {
				// Removes every node holding this renderer, not only the first; Next is read
				// before Remove unlinks the node.
				if (node.Value.renderer == r) {
					LinkedListNode<RenderData> remove = node;
					node = node.Next;
					_renderList.Remove(remove);
					ret = true;
				}
				else {
					node = node.Next;
				}
			}
			return ret;
		}
		
		public bool Remove(string tag)
		{
			bool ret = false;
			LinkedListNode<RenderData> node = _renderList.First;
			while (node != null) {
				// Uses string equality, so every entry with the same tag is removed.
				if (node.Value.tag == tag) {
					LinkedListNode<RenderData> remove = node;
					node = node.Next;
					_renderList.Remove(remove);
					ret = true;
				}
				else {
					node = node.Next;
				}
			}
			return ret;
		}
		
		/// <summary>
		/// Unlike Dispose, this does not dispose the cleared renderers.
		/// </summary>
		public void RemoveAll()
		{
			_renderList.Clear();
		}


		protected void RenderChild()
		{
			for (LinkedListNode<RenderData> node = _renderList.First; node != null; node = node.Next) {
				node.Value.renderer.Render();
			}
		}
	}
}
