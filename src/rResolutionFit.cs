/*
 * Fits a design resolution into the real screen at one scale, keeping its aspect ratio and
 * centering it on the spare axis. Initialize stores the scale in Rate and the fitted area in Rect,
 * which SetViewport and ConvertTargetToReal read, so it must run first; FitResolution sets the
 * same viewport without storing anything, and resolutionFittingRate gives per-axis factors from
 * rGraphics.
 */
using System.Xml.Serialization;

namespace Alvanix.rLib
{
	public class rResolutionFit
	{
		// 比を取得
		public		float							Rate			{get;	protected set;	}
		// 変換済みの矩形を取得
		public		rRect							Rect			{get;	protected set;	}
		
		public	bool								_exclusion;

		// 拡大率
		public static rVector2 resolutionFittingRate
		{
			get {
				rGraphics	graphics	= rGraphics.I;
				// 実解像度の取得
				rVector2	realSize	= graphics.ScreenSize;
				// 実解像度の比率の取得
				float		realRatio	= realSize.y / realSize.x;
				// 目標解像度の取得
				float		targetRatio	= graphics.TargetScreenSize.y / graphics.TargetScreenSize.x;
				// 比率の取得
				rVector2	retScale = rVector2.One;
				// Scales only the axis with spare room: target 640x960 on a 1080x1920 screen gives
				// y = 1080 * 1.5 / 1920 = 0.84375 while x stays 1.
				if(realRatio != targetRatio)
				{
					if(realRatio < targetRatio)
					{
						retScale.x	= graphics.ScreenSize.y / targetRatio / graphics.ScreenSize.x;
					}
					else
					{
						retScale.y	= graphics.ScreenSize.x * targetRatio / graphics.ScreenSize.y;
					}
				}

				return retScale;
			}
		}
		
		// 解像度にフィットさせる
		public void Initialize(rVector2 targetScreenSize,rVector2 realScreenSize)
		{
			// 解像度差
			float	rw = realScreenSize.X / targetScreenSize.x;
			float	rh = realScreenSize.Y / targetScreenSize.y;
			// The smaller ratio wins: target 640x960 on 1080x1920 gives rw 1.6875 and rh 2, so
			// height 1620, Rate 1.6875 and Rect (0, 150, 1080, 1620).
			if(rw < rh)
			{
				float	th = targetScreenSize.Y * rw;
				float	dh = realScreenSize.Y - th;
				Rate = rw;
				Rect = new rRect(0,dh/2,realScreenSize.X,realScreenSize.Y - dh);
			}
			else if(rw > rh)
			{
				float	tw = targetScreenSize.X * rh;
				float	dw = realScreenSize.X - tw;
				Rate = rh;
				Rect = new rRect(dw/2,0,realScreenSize.X - dw,realScreenSize.Y);
			}
			else
			{
				Rate = rw;
				Rect = new rRect(0,0,realScreenSize.X,realScreenSize.Y);
			}
		}
		
		public void SetViewport()
		{
			rGraphics.I.Graphics.SetViewport((int)Rect.x,(int)Rect.y,(int)Rect.width,(int)Rect.height);
		}
		public void SetViewport(rCamera camera)
		{
			camera.SetViewPort(Rect);
		}

		public rVector2 ConvertTargetToReal(rVector2 pos)
		{
			// With the rect above, target point (320, 480) lands at (540, 960), the screen center.
			return new rVector2(Rect.x + pos.x * Rate,Rect.y + pos.y * Rate);
		}
		public rRect ConvertTargetToReal(rRect rect)
		{
			return new rRect(Rect.x + rect.x * Rate,Rect.y + rect.y * Rate,rect.width*Rate,rect.height*Rate);
		}
		
		// 解像度にフィットさせる
		public	static	void	FitResolution( rVector2 targetScreenSize,rVector2 realScreenSize )
		{
			// 解像度差
			float	rw = realScreenSize.X / targetScreenSize.x;
			float	rh = realScreenSize.Y / targetScreenSize.y;
			
			// Equal ratios match neither branch, so the viewport is left as it is, where
			// Initialize would take the whole screen.
			if(rw < rh)
			{
				float	th = targetScreenSize.Y * rw;
				float	dh = realScreenSize.Y - th;
				rGraphics.I.Graphics.SetViewport(0,(int)(dh/2),(int)realScreenSize.X,(int)(realScreenSize.Y - dh));
			}
			else if(rw > rh)
			{
				float	tw = targetScreenSize.X * rh;
				float	dw = realScreenSize.X - tw;
				rGraphics.I.Graphics.SetViewport((int)(dw/2),0,(int)(realScreenSize.X - dw),(int)realScreenSize.Y);
			}
		}
		
		private void	Awake ()
		{
		}
		
		private void	Start	()
		{
		}
		
		private void	OnDestory()
		{
		}
		
		private void	Update	()
		{
		}
	}
}
