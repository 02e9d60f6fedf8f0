/*
 * Base game loop for subclasses to extend through its virtual hooks. Run calls Initialize, polls
 * IsReady every 10 ms and calls Start. While _loop stays true it then repeats platform event
 * checks, a timed Update, a timed Render, a buffer swap and PostSwap, and it calls Terminate once
 * a subclass clears _loop. Initialize builds the graphics context and the input, scene, layer and
 * meter objects the other methods use, so an override that skips the base version leaves Pad and
 * the stopwatch null.
 */
using System;
using System.Diagnostics;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;

namespace Alvanix.rLib
{
	public class rGameFramework : IDisposable
	{
		/// <summary>
		/// タグ名
		/// </summary>
		private const string MainUpdateMeterTag = "Update";
		private const string MainRenderMeterTag = "Render";

		/// <summary>
		/// ゲームループフラグ
		/// </summary>
		protected bool _loop = true;
		/// <summary>
		/// フレーム経過時間取得用
		/// </summary>
		private Stopwatch _stopwatch;
		private long _prevTime = 0;

		#region properties
		/// <summary>
		/// 入力パッド
		/// </summary>
		public rInputPad Pad
		{
			get;
			private set;
		}

		/// <summary>
		/// タッチパネル
		/// </summary>
		public rInputTouch Touch
		{
			get;
			private set;
		}
		/// <summary>
		/// シーンマネージャを取得します
		/// </summary>
		public rSceneManager SceneManager
		{
			get;
			private set;
		}
		/// <summary>
		/// ルートレンダーレイヤーを取得します
		/// </summary>
		public rRenderLayer RootLayer
		{
			get;
			private set;
		}
		/// <summary>
		/// パフォーマンスメータを取得します
		/// </summary>
		public rPerformanceMeter PerformanceMeter
		{
			get;
			private set;
		}
		/// <summary>
		/// 前フレームからの経過時間
		/// </summary>
		public float DeltaTime
		{
			get;
			private set;
		}
		#endregion

		#region methods
		/// <summary>
		/// 開始
		/// </summary>
		public void Run(string[] args)
		{
			//初期化
			Initialize();
			//起動できる状態かどうか
			while (!IsReady())
			{
				System.Threading.Thread.Sleep(10);
			}
			//ゲーム処理開始
			Start();

			while (_loop)
			{
				// Lets the platform process its system events each frame before Update reads
				// input.
				Sce.PlayStation.Core.Environment.SystemEvents.CheckEvents();

				//更新
				PerformanceMeter.Start(MainUpdateMeterTag);
				// Timed under the Update tag registered in Initialize; Render below is timed the
				// same way under its own tag.
				Update();
				PerformanceMeter.End(MainUpdateMeterTag);
				//描画
				PerformanceMeter.Start(MainRenderMeterTag);
				Render();
				PerformanceMeter.End(MainRenderMeterTag);
				//スワップ
				rGraphics.I.Graphics.SwapBuffers();
				//実行
				PostSwap();
			}
			Terminate();
		}
		/// <summary>
		/// 初期化処理
		/// </summary>
		protected virtual void Initialize()
		{
			Console.WriteLine("rGameFramework Initialize()");

			_stopwatch = new Stopwatch();

			//Gaphics初期化
			var graphics = new GraphicsContext((int)rGraphics.I.TargetScreenSize.x
											  , (int)rGraphics.I.TargetScreenSize.y
											  , PixelFormat.None
											  , PixelFormat.None
											  , MultiSampleMode.None
											  );
			rGraphics.I.Initialize(graphics);
			rGraphics.I.SetClearColor(0.0f, 0.0f, 0.0f, 0.0f);
			rGraphics.I.AlphaBlend = true;
			rGraphics.I.DepthTest = true;

			// Standard alpha blending: result = source * source alpha + destination * (1 - source
			// alpha).
			graphics.SetBlendFunc(BlendFuncMode.Add, BlendFuncFactor.SrcAlpha, BlendFuncFactor.OneMinusSrcAlpha);// アルファブレンドの設定（デフォルト）

			//入力パッド初期化
			this.Pad = new rInputPad();
			this.Pad.Init(0);
			//入力タッチ初期化
			this.Touch = new rInputTouch();
			this.Touch.Init(0, 2, graphics.Screen.Width, graphics.Screen.Height);
			rTouchController.I.Initialize(this.Touch);

			//シーンマネージャ作成
			this.SceneManager = new rSceneManager();
			//ルートレイヤー作成
			this.RootLayer = new rRenderLayer("Root");
			//パフォーマンスメータ作成
			this.PerformanceMeter = new rPerformanceMeter();
			this.PerformanceMeter.Add(MainUpdateMeterTag);
			this.PerformanceMeter.Add(MainRenderMeterTag);
		}

		/// <summary>
		/// 終了処理
		/// </summary>
		protected virtual void Terminate()
		{
			Console.WriteLine("rGameFramework Terminate()");
		}
		/// <summary>
		/// 起動準備できているかどうか
		/// </summary>
		protected virtual bool IsReady()
		{
			return true;
		}
		/// <summary>
		/// Run直前に呼び出されます
		/// </summary>
		protected virtual void Start()
		{
			// The stopwatch runs from here, so the first frame's DeltaTime is the time since
			// Start.
			_stopwatch.Start();
		}

		/// <summary>
		/// ゲームの終了処理を行います
		/// </summary>
		public void Dispose()
		{
			// Disposes the context and destroys the rGraphics singleton; the meter is disposed
			// only if Initialize created it.
			rGraphics.I.Graphics.Dispose();
			rGraphics.DestroyInstance();
			if (PerformanceMeter != null)
				PerformanceMeter.Dispose();
		}
		/// <summary>
		/// 入力処理
		/// </summary>
		protected virtual void Input()
		{
			Pad.Update(DeltaTime);
			Touch.Update(DeltaTime);
			rTouchController.I.Update();
		}
		/// <summary>
		/// 更新処理
		/// </summary>
		protected virtual void Update()
		{
			//経過時間
			long currentTime = _stopwatch.ElapsedMilliseconds;
			// Frame time in milliseconds converted to seconds, e.g. 1016 ms now after 1000 ms last
			// frame gives 16 ms and DeltaTime 0.016.
			float delta = (currentTime - _prevTime);
			_prevTime = currentTime;

			DeltaTime = delta / 1000f;

			// Input runs here, so an Update override that skips base gets no fresh pad or touch
			// data and a stale DeltaTime.
			Input();

			//リセットチェック
			if(Pad.Scan.HasFlag(rPadState.Start|rPadState.Select|rPadState.L|rPadState.R))
			{
				// HasFlag is true only while Start, Select, L and R are all held together; Reset's
				// return value is ignored.
				Reset();
			}
		}
		/// <summary>
		/// 描画処理
		/// </summary>
		protected virtual void Render()
		{
		}
		/// <summary>
		/// 描画後に実行する
		/// </summary>
		protected virtual void PostSwap()
		{
		}
		/// <summary>
		/// リセット
		/// </summary>
		protected virtual bool Reset()
		{
			Console.WriteLine("Reset.");
			return true;
		}


		#endregion
	}
}
