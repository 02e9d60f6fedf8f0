/*
 * Eases a float value from From to To over GoalTime seconds, with optional chaining and looping. A
 * caller sets the range with Set, picks a curve with SetEaseType, advances time with Add and reads
 * Current. SetEaseType stores a 0..1 curve function taken from one of the small rIEase classes
 * below. _Add moves elapsed time through this object first and then through each easing added with
 * AddEasing, passing leftover time forward, and restarts the whole chain while loops remain.
 * Current follows _nowEase, so during a chain it reports whichever easing is running.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.HighLevel.UI;

namespace Alvanix.rLib
{
	/// <summary>
	/// intervalを保持する基底クラス
	/// </summary>
	public abstract class rEasingBase<T>
	{

		private float _time;				// 今どこの時間かの値
		private float _totalTime;			// 総時間の管理
		internal rIEase<T> _ease;			// イージングオブジェクト（実際に計算するときに使う用）

		protected int _curLoop;

		protected LinkedList<rEasingBase<T>> _list;			// 連続して動かす際に使うリストの先頭部分
		/// <summary>
		/// Node of the chained easing now running, or null while this easing itself runs; after the
		/// last node it becomes null again, so the next pass starts from First.
		/// </summary>
		protected LinkedListNode<rEasingBase<T>> _now;		// 今処理しているリストの場所

		/// <summary>
		/// Easing whose time is advanced and whose value Current reports: this object or a chained
		/// one. It is null until Set or Start, and while null _Add returns 0 at once.
		/// </summary>
		protected rEasingBase<T> _nowEase;					// 今処理しているイージングオブジェクト

		/// <summary>
		/// イージングタイプを返す
		/// </summary>
		public EasingType Type { get; protected set; }
		/// <summary>
		/// 現在のflt値を返す
		/// </summary>
		public abstract T Current { get; }
		/// <summary>
		/// 現在の経過時間を返す
		/// 動作中にプロパティにセットすると再スタートする
		/// </summary>
		public float Time {
			get
			{
				return _totalTime;
			}
			// Assigning only has effect while running: it restarts from zero and fast-forwards by
			// value, so chained segments and loop passes are replayed in order. When not
			// executing, the assignment is ignored.
			set
			{
				if(IsExecuting)
				{
					Start();
					Add(value);
				}
			}
		}
		/// <summary>
		/// ゴールの時間を返す
		/// </summary>
		public float GoalTime { get; protected set; }
		/// <summary>
		/// 現在の割合を返す
		/// </summary>
		public float TimeRatio { get { return GoalTime == 0.0f ? 1.0f : _time / GoalTime; } }
		/// <summary>
		/// 開始座標を返す
		/// </summary>
		public float From { get; protected set; }
		/// <summary>
		/// 終了座標を返す
		/// </summary>
		public float To { get; protected set; }
		/// <summary>
		/// 繰り返し回数を返す
		/// </summary>
		public int Loop { get; protected set; }
		/// <summary>
		/// 終了しているかを返す
		/// </summary>
		public bool IsEnd { get { return GoalTime <= _time; } }
		/// <summary>
		/// 移動中化を返す
		/// </summary>
		public bool IsExecuting { get; protected set; }
		/// <summary>
		/// 内部で関数ポインタを扱っている
		/// </summary>
		public Func<float, T> EaseFunc { get; protected set; }

		/// <summary>
		/// 内部でIntervalを管理する際に使われる、ポインタ変更タイプとして使うため、protectedにしている
		/// </summary>
		/// <param name="type"></param>
		protected abstract void SetEaseObject( EasingType type );
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public rEasingBase()
		{
		}

		/// <summary>
		/// リセットを行う
		/// </summary>
		public void Clear()
		{
			_time = _totalTime = 0.0f;
			GoalTime = 0.0f;
			IsExecuting = false;

			if( null != _list )
				_list.Clear();
		}

		/// <summary>
		/// 移動をセットする
		/// すべて終わった状態でセットする
		/// </summary>
		/// <param name="time">移動時間</param>
		/// <param name="start">開始地点</param>
		/// <param name="end">終了地点</param>
		public void Set( float time, float start, float end )
		{
			// Does not touch IsExecuting or _curLoop; since _Add never checks IsExecuting, Set
			// alone is enough for Add to advance, which the static helpers rely on.
			_time = _totalTime = 0.0f;
			GoalTime = time;
			From = start;
			To = end;
			_nowEase = this;
			Loop = 1;
		}

		public void Set( float time, float start, float end, int loop )
		{
			Set( time, start, end );
			Loop = loop;
		}

		/// <summary>
		/// 移動の型を変更する
		/// </summary>
		/// <param name="type">行いたいイージング</param>
		public void SetEaseType( EasingType type )
		{
			Type = type;
			SetEaseObject( type );
		}

		/// <summary>
		/// 経過時間を加算する
		/// </summary>
		/// <param name="time">加算する時間（秒）</param>
		public bool Add( float time )
		{
			// Returns true while the chain is still running (negative leftover) and false once it
			// has ended, including when it had already ended before the call.
			return _Add( time ) < 0.0f;
		}
		/// <summary>
		/// 経過時間を加算する
		/// </summary>
		/// <param name="time">加算する時間（秒）</param>
		/// <param name="value">計算後の位置</param>
		public bool Add( float time, out T value )
		{
			bool ret = Add( time );
			// Reads from _nowEase, so the value comes from the chained easing now running; after
			// the chain ends without looping, _nowEase stays on the last segment, whose time was
			// clamped to its GoalTime.
			value = _nowEase.Current;
			return ret;
		}
		/// <summary>
		/// 動作を開始する
		/// </summary>
		public void Start()
		{
			_time = _totalTime = 0.0f;
			_curLoop = 0;
			_nowEase = this;
			_now = null;
			IsExecuting = true;
		}
		/// <summary>
		/// 動作を終了し、終了位置まで一気に移動する
		/// </summary>
		public void Stop()
		{
			IsExecuting = false;
			_time = GoalTime;
		}

		/// <summary>
		/// 次に動かすものをリストに追加する
		/// </summary>
		/// <param name="e"></param>
		public void AddEasing( rEasingBase<T> e )
		{
			if( null == _list )
				_list = new LinkedList<rEasingBase<T>>();

			_list.AddLast( e );
		}
		/// <summary>
		/// 経過時間を加算する
		/// </summary>
		/// <param name="time">加算する時間（秒）</param>
		/// <returns>ゴールまでの時間（time-goalTime）。終了していない間は負の数、終了したら余り（0以上）を返す</returns>
		protected float _Add( float time )
		{
			// もし終了状態なのに呼ばれていたら0返しちゃう
			if( null == _nowEase || _nowEase.IsEnd )
				return 0.0f;

			// The total grows by the full step up front; if the step ends a loop pass, the
			// leftover is subtracted again before the recursive call adds it back, so nothing is
			// counted twice.
			_totalTime += time;

			// もしリストに繋がれていたら
			float t = 0.0f;
			if( _nowEase != this )
			{
				// 入っていたら再帰呼び出しで進める
				t = _nowEase._Add( time );
			}else
			{
				_time += time;
				// t is negative while this segment runs and is the overshoot once it passes
				// GoalTime: GoalTime 1 and _time 0.7 plus a step of 0.5 give t = 0.2.
				t = _time - GoalTime;
			}
			
			// Carries leftover time into each following easing until one absorbs it. Example: this
			// easing is 1 s with one chained easing of 2 s; at 0.5 s a step of 0.7 ends this
			// segment with t = 0.2, moves _now to First, gives the chained easing 0.2 and returns
			// its -1.8.
			while( true )
			{
				// お尻分が負だったらまだ終わっていない
				if( t < 0f ) return t;

				_nowEase._time = _nowEase.GoalTime;
				// 余りがあったら
				if( null != _list )
				{
					// 現在のが最初かチェック
					if( null == _now )
					{
						_now = _list.First;
					}else
					{
						_now = _now.Next;
					}
					
					// 次があったら、それをセットしてもう一回処理
					if( null != _now )
					{
						_nowEase = _now.Value;
						_nowEase._time = 0.0f;
						// The chained easing advances through its own _Add, including its own
						// chain and Loop. One never given Set or Start has a null _nowEase, so
						// this returns 0 and the chain moves past it at once.
						t = _nowEase._Add( t );
						continue;
					}
				}
				// ループお尻
				break;
			}
			// ループ状態だったら
			if( Loop < 0 || ++_curLoop < Loop )
			{
				// A negative Loop never stops; with Loop 3 the check passes on the first and
				// second finishes and fails on the third.
				_time = 0.0f;
				_nowEase = this;
				// ループでお尻分加算（総時間は加算済みなので引いておく）
				_totalTime -= t;
				return _Add( t );
			}

			// _Add stops advancing from here on because _nowEase.IsEnd is now true; IsExecuting
			// only reports that to callers.
			IsExecuting = false;
			// 終わったら余りを返して終わり
			return t;
		}

	}

	/// <summary>
	/// 浮動小数点を保持するクラス
	/// 大きさなどを変更するのに使用を想定
	/// </summary>
	public class rEasing : rEasingBase<float>
	{
		/// <summary>
		/// 現在のflt値を返す
		/// </summary>
		public override float Current
		{
			get
			{
				if( null == _nowEase ) return 0.0f;
				if( this != _nowEase )
					return _nowEase.Current;

				// Maps elapsed time to a 0..1 curve value and scales it into the range: From 10,
				// To 20, GoalTime 2 and _time 0.5 with Linear give ratio 0.25 and 12.5. A GoalTime
				// of 0 gives ratio 1, the end of the curve.
				return From + EaseFunc( TimeRatio ) * ( To - From );
			}
		}
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public rEasing() : base()
		{
		}
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public rEasing( EasingType type )
			: this()
		{
			SetEaseType( type );
		}

		/// <summary>
		/// イージングを簡単に使えるように
		/// type      ：イージングの種類
		/// start     ：始点
		/// end       ：終点
		/// ratio     : 割合
		/// acceleration：Lerpの割合。-1が完全にイージング。
		/// retrun    : 割り出された今イージングをしている数値
		/// </summary>
		public static float Ease( EasingType type, float start, float end, float ratio, float acceleration )
		{
			// 加速度0だったらイージングすることないので割合で線形に補間した値を返す。
			if( acceleration == 0 ) return start + ratio * ( end - start );

			var ease = new rEasing();

			// A negative acceleration advances the type to the next EasingType member before the
			// curve is built; the blend below uses only its magnitude.
			if( acceleration < 0f )
			{
				// 加速度が負なら、Out等増えるように
				type++;
			}
			ease.Set(1f, start, end );
			ease.SetEaseType( type );

			// With GoalTime 1 the added time equals the ratio, so TimeRatio is the ratio; a ratio
			// of 1 or more clamps to the end of the curve.
			ease.Add(ratio);

			// Blends the linear value toward the eased one by the absolute acceleration: start 0,
			// end 10, ratio 0.5, QuadraticIn and acceleration 0.5 give linear 5, eased 2.5 and a
			// result of 3.75.
			return FMath.Lerp( start + ratio * ( end - start ), ease.Current, System.Math.Abs( acceleration ) );
		}
		/// <summary>
		/// イージングを簡単に使えるように
		/// type      ：イージングの種類
		/// start     ：始点
		/// end       ：終点
		/// ratio     : 割合
		/// retrun    : 割り出された今イージングをしている数値
		/// </summary>
		public static float Ease( EasingType type, float start, float end, float ratio )
		{
			var ease = new rEasing();
			ease.Set(1f, start, end );
			ease.SetEaseType( type );

			ease.Add(ratio);

			return ease.Current;
		}
		/// <summary>
		/// イージングを前半と後半でそれぞれ違うものを使える
		/// easeInType      ：イージングを使う
		/// easeOutType     ：イージング使った後に使う
		/// start     ：始点
		/// end       ：終点
		/// ratio     : 割合
		/// retrun    : 割り出された今イージングをしている数値
		/// </summary>
		public static float EaseInOut( EasingType easeInType, EasingType easeOutType, float start, float end, float ratio )
		{
			var ease = new rEasing();
			float half = ( start + end ) * 0.5f;

			// The first half runs its curve from start to the midpoint and the second from the
			// midpoint to end, each over the full 0..1 range of its half, so they meet at 0.5.
			if( ratio < 0.5f )
			{
				ease.Set(1f, start, half );
				ease.SetEaseType( easeInType );
				ease.Add( ratio * 2f );
			}else
			{
				// Example: start 0, end 10 and ratio 0.75 give half 5, a range of 5..10 and an
				// added time of 0.5, so a Linear second half returns 7.5.
				ease.Set(1f, half, end );
				ease.SetEaseType( easeOutType );
				ease.Add( ratio * 2f - 1f );
			}
			
			return ease.Current;
		}
		/// <summary>
		/// Each call builds a fresh curve object and binds EaseFunc to one of its three methods; a
		/// type with no case here leaves the previous curve in place. UnderShoot, OverShoot, Bounce
		/// and FlipBoard bind EaseIn, and their classes return the same function from all three
		/// methods.
		/// </summary>
		protected override void SetEaseObject( EasingType type )
		{
			switch( type )
			{
				case EasingType.Step:
					_ease = new Step();
					EaseFunc = _ease.EaseIn;
					break;

				case EasingType.Linear:
					_ease = new Linear();
					EaseFunc = _ease.EaseIn;
					break;

				case EasingType.SineIn:
					_ease = new Sine();
					EaseFunc = _ease.EaseIn;
					break;
				case EasingType.SineOut:
					_ease = new Sine();
					EaseFunc = _ease.EaseOut;
					break;
				case EasingType.SineInOut:
					_ease = new Sine();
					EaseFunc = _ease.EaseInOut;
					break;

				case EasingType.QuadraticIn:
					_ease = new Power( 2 );
					EaseFunc = _ease.EaseIn;
					break;
				case EasingType.QuadraticOut:
					_ease = new Power( 2 );
					EaseFunc = _ease.EaseOut;
					break;
				case EasingType.QuadraticInOut:
					_ease = new Power( 2 );
					EaseFunc = _ease.EaseInOut;
					break;

				case EasingType.CubicIn:
					_ease = new Power( 3 );
					EaseFunc = _ease.EaseIn;
					break;
				case EasingType.CubicOut:
					_ease = new Power( 3 );
					EaseFunc = _ease.EaseOut;
					break;
				case EasingType.CubicInOut:
					_ease = new Power( 3 );
					EaseFunc = _ease.EaseInOut;
					break;

				case EasingType.QuarticIn:
					_ease = new Power( 4 );
					EaseFunc = _ease.EaseIn;
					break;
				case EasingType.QuarticOut:
					_ease = new Power( 4 );
					EaseFunc = _ease.EaseOut;
					break;
				case EasingType.QuarticInOut:
					_ease = new Power( 4 );
					EaseFunc = _ease.EaseInOut;
					break;

				case EasingType.QuinticIn:
					_ease = new Power( 5 );
					EaseFunc = _ease.EaseIn;
					break;
				case EasingType.QuinticOut:
					_ease = new Power( 5 );
					EaseFunc = _ease.EaseOut;
					break;
				case EasingType.QuinticInOut:
					_ease = new Power( 5 );
					EaseFunc = _ease.EaseInOut;
					break;

				case EasingType.ExpoIn:
					_ease = new Expo();
					EaseFunc = _ease.EaseIn;
					break;
				case EasingType.ExpoOut:
					_ease = new Expo();
					EaseFunc = _ease.EaseOut;
					break;
				case EasingType.ExpoInOut:
					_ease = new Expo();
					EaseFunc = _ease.EaseInOut;
					break;

				case EasingType.CircleIn:
					_ease = new Circle();
					EaseFunc = _ease.EaseIn;
					break;
				case EasingType.CircleOut:
					_ease = new Circle();
					EaseFunc = _ease.EaseOut;
					break;
				case EasingType.CircleInOut:
					_ease = new Circle();
					EaseFunc = _ease.EaseInOut;
					break;

				case EasingType.UnderShoot:
					_ease = new Undershoot();
					EaseFunc = _ease.EaseIn;
					break;
				case EasingType.OverShoot:
					_ease = new Overshoot();
					EaseFunc = _ease.EaseIn;
					break;
				case EasingType.Bounce:
					_ease = new Bounce();
					EaseFunc = _ease.EaseIn;
					break;
				case EasingType.FlipBoard:
					_ease = new FlipBoard();
					EaseFunc = _ease.EaseIn;
					break;
			}
		}

	}
	/// <summary>
	/// サイン系のイージングが出来る
	/// </summary>
	class Sine : rIEase<float>
	{
		public float EaseIn( float s )
		{
			// Maps 0..1 to 0..1 along a quarter sine period.
			return (float)( System.Math.Sin( s * System.Math.PI / 2.0d - System.Math.PI / 2.0d ) + 1.0d );
		}

		public float EaseOut( float s )
		{
			return (float)( System.Math.Sin( s * System.Math.PI / 2.0d ) );
		}

		public float EaseInOut( float s )
		{
			return (float)( ( System.Math.Sin( s * System.Math.PI - System.Math.PI / 2.0d ) + 1.0d ) / 2.0d );
		}
	}
	/// <summary>
	/// Power系のイージングが出来る
	/// </summary>
	class Power : rIEase<float>
	{
		int _v;

		public Power( int v )
		{
			_v = v;
		}

		public float EaseIn( float s )
		{
			return (float)System.Math.Pow( s, _v );
		}

		public float EaseOut( float s )
		{
			// sign is -1 for even exponents and 1 for odd ones, so the curve still runs from 0 to
			// 1: with _v 2 this is 1 - (s-1)^2, giving 0 at s 0, 0.75 at s 0.5 and 1 at s 1.
			int sign = _v % 2 == 0 ? -1 : 1;
			return (float)( sign * ( System.Math.Pow( s - 1.0d, _v ) + sign ) );
		}

		public float EaseInOut( float s )
		{
			// Doubling the input lets the first half use EaseIn scaled to 0..0.5 and the second
			// half a mirrored curve rising from 0.5 to 1; with _v 2, s 0.5 gives 0.5 and s 1 gives
			// 1.
			s *= 2.0f;
			if( s < 1.0f )
			{
				return (float)System.Math.Pow( s, _v ) / 2.0f;
			}
			int sign = _v % 2 == 0 ? -1 : 1;
			return (float)( sign / 2.0d * ( System.Math.Pow( s - 2.0d, _v ) + sign * 2 ) );
		}
	}
	/// <summary>
	/// ステップイージング
	/// 半分まで0、超えたら1に一気に移動
	/// </summary>
	class Step : rIEase<float>
	{
		public float EaseIn( float d )
		{
			return d < 0.5f ? 0 : 1.0f;
		}

		public float EaseOut( float d )
		{
			return d < 0.5f ? 0 : 1.0f;
		}

		public float EaseInOut( float d )
		{
			return d < 0.5f ? 0 : 1.0f;
		}

	}
	class Linear : rIEase<float>
	{
		public float EaseIn( float d )
		{
			return d;
		}

		public float EaseOut( float d )
		{
			return d;
		}

		public float EaseInOut( float d )
		{
			return d;
		}
	}
	class Expo : rIEase<float>
	{
		public float EaseIn( float s )
		{
			// Evaluates the UI library's interpolator between 0 and 1, so the result is a fraction
			// that Current scales into From..To; Circle and the classes after it follow the same
			// pattern.
			return AnimationUtility.EaseInExpoInterpolator( 0, 1, s );
		}

		public float EaseOut( float s )
		{
			return AnimationUtility.EaseOutExpoInterpolator( 0, 1, s );
		}

		public float EaseInOut( float s )
		{
			return AnimationUtility.EaseInOutExpoInterpolator( 0, 1, s );
		}
	}
	class Circle : rIEase<float>
	{
		public float EaseIn( float s )
		{
			return AnimationUtility.EaseInCircInterpolator( 0, 1, s );
		}

		public float EaseOut( float s )
		{
			return AnimationUtility.EaseOutCircInterpolator( 0, 1, s );
		}

		public float EaseInOut( float s )
		{
			return AnimationUtility.EaseInOutCircInterpolator( 0, 1, s );
		}
	}
	class Undershoot : rIEase<float>
	{
		public float EaseIn( float s )
		{
			return AnimationUtility.UndershootInterpolator( 0, 1, s );
		}

		public float EaseOut( float s )
		{
			return AnimationUtility.UndershootInterpolator( 0, 1, s );
		}

		public float EaseInOut( float s )
		{
			return AnimationUtility.UndershootInterpolator( 0, 1, s );
		}
	}
	class Overshoot : rIEase<float>
	{
		public float EaseIn( float s )
		{
			return AnimationUtility.OvershootInterpolator( 0, 1, s );
		}

		public float EaseOut( float s )
		{
			return AnimationUtility.OvershootInterpolator( 0, 1, s );
		}

		public float EaseInOut( float s )
		{
			return AnimationUtility.OvershootInterpolator( 0, 1, s );
		}
	}
	class Bounce : rIEase<float>
	{
		public float EaseIn( float s )
		{
			return AnimationUtility.BounceInterpolator( 0, 1, s );
		}

		public float EaseOut( float s )
		{
			return AnimationUtility.BounceInterpolator( 0, 1, s );
		}

		public float EaseInOut( float s )
		{
			return AnimationUtility.BounceInterpolator( 0, 1, s );
		}
	}
	class FlipBoard : rIEase<float>
	{
		public float EaseIn( float s )
		{
			return AnimationUtility.FlipBounceInterpolator( 0, 1, s );
		}

		public float EaseOut( float s )
		{
			return AnimationUtility.FlipBounceInterpolator( 0, 1, s );
		}

		public float EaseInOut( float s )
		{
			return AnimationUtility.FlipBounceInterpolator( 0, 1, s );
		}
	}
}
