/*
 * Draws a tree node that has its own transform and its own content, with its children layered
 * around that content. Render swaps the camera if one is set, pushes this stage's matrix composed
 * onto the current one, draws negative-priority children, then RenderThis, then the remaining
 * children, pops the matrix, and restores the camera. Subclasses supply their content through
 * RenderThis.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using GL = Sce.PlayStation.Core.Graphics.GraphicsContext;


namespace Alvanix.rLib
{
	public class rRenderStage : rIRenderer, IDisposable
	{
		public rCamera Camera
		{
			get;
			set;
		}
		
		public virtual bool IsVisible
		{
			get;
			set;
		}
		
		
		
		// 行列
		public rMatrix4 Matrix;
		
		
		
		class ChildData : IDisposable
		{
			public rIRenderer renderer;
			public int        priority;
			
			public ChildData(rIRenderer r, int p)
			{
				renderer = r;
				priority = p;
			}
			public void Dispose()
			{
				if (renderer != null) {
					renderer.Dispose();
				}
			}
		}
		private LinkedList<ChildData> _childList = new LinkedList<ChildData>();
		
		
		
		public rRenderStage(string name)
		{
			Matrix = rMatrix4.Identity;
			IsVisible = true;
		}
		
		~rRenderStage()
		{
			Dispose();
		}
		
		public virtual void Dispose()
		{
			foreach (ChildData cd in _childList) {
				cd.Dispose();
			}
			_childList.Clear();
		}

		
		public void Render()
		{
			if (!IsVisible) {
				return;
			}
			
			rCamera backup = rGraphics.I.Camera;
			if (Camera != null) {
				rGraphics.I.Camera = Camera;
			}
			
			
			// 描画前
			PreRender();
			
			// 子を描画
			LinkedListNode<ChildData> node = _childList.First;
			// Negative priorities draw before RenderThis, and the second loop continues from the
			// same node. Example: priorities -2, 0 and 3 draw -2, then RenderThis, then 0 and 3.
			for ( ; (node != null) && (node.Value.priority < 0); node = node.Next) {
				node.Value.renderer.Render();
			}
			
			// 背景描画
			RenderThis();
			
			// 子を描画
			for ( ; node != null; node = node.Next) {
				node.Value.renderer.Render();
			}
			
			
			// 描画後
			PostRender();
			
			rGraphics.I.Camera = backup;
		}
		
		// 背景描画
		protected virtual void RenderThis()
		{
		}
		
		// 子を描画前
		protected virtual void PreRender()
		{
			// Children inherit the parent transform through this push. PostRender's pop must pair
			// with it, so an override of only one of the two leaves the matrix stack unbalanced.
			rMatrix4 matrix = rGraphics.I.Matrix * Matrix;
			rGraphics.I.PushMatrix(ref matrix);
		}
		
		// 子を描画後
		protected virtual void PostRender()
		{
			rGraphics.I.PopMatrix();
		}
		
		
		// 子の登録/削除
		public bool Regist(rIRenderer r, int priority)
		{
			// Uses the same ordering as the layer: ascending priority, with equal priorities kept
			// in registration order, and the new child placed first when none is lower or equal.
			LinkedListNode<ChildData> node = _childList.Last;
			for ( ; node != null; node = node.Previous) {
				if (node.Value.priority <= priority) {
					break;
				}
			}
			if (node != null) {
				_childList.AddAfter(node, new ChildData(r, priority));
			}
			else {
				_childList.AddFirst(new ChildData(r, priority));
			}
			return true;
		}
		
		public bool Remove(rIRenderer r)
		{
			bool ret = false;
			LinkedListNode<ChildData> node = _childList.First;
			while (node != null) {
				if (node.Value.renderer == r) {
					LinkedListNode<ChildData> remove = node;
					node = node.Next;
					_childList.Remove(remove);
					ret = true;
				}
				else {
					node = node.Next;
				}
			}
			return ret;
		}
		
		/// <summary>
		/// Unlinks the children without disposing them, and always returns true.
		/// </summary>
		public bool RemoveAll()
		{
			_childList.Clear();
			return true;
		}
	}
}
