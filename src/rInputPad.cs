/*
 * Polls one gamepad and derives per-button auto-repeat and hold times. Update replaces PadData
 * from GamePad.GetData, then updateInputRepeat walks GamePadButtons in Enum.GetValues order. Each
 * button's position in that order is its index into _repeatCnt and _holdTimes, and GetHoldTime
 * maps a flag back to the same index. Trig, Scan and Free pass through the newly pressed, held and
 * newly released bits as rPadState, and Repeat gives the bits that fired this frame.
 */
using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Input;

namespace Alvanix.rLib
{
	public class rInputPad
	{
		/// <summary>
		/// Size of the per-button tables; it must be at least the number of GamePadButtons values,
		/// or updateInputRepeat indexes past the end.
		/// </summary>
		private const int PadButtonMax = 14;

		public GamePadData PadData;						/// 取得生データ

		private int _trgDevIdx = 0;						/// ポーリングするデバイスインデックス
		private GamePadButtons _padRepeat;  //ﾘﾋﾟｰﾄﾊﾟｯﾄﾞ
		private int[] _repeatCnt = new int[PadButtonMax];  // ﾘﾋﾟｰﾄｶｳﾝﾀ
		private float[] _holdTimes = new float[PadButtonMax];// ホールド時間
		private int _repeatStartFrame;								 //ﾘﾋﾟｰﾄ開始までのﾌﾚｰﾑ数
		private int _repeatFrame;										 //ﾘﾋﾟｰﾄﾌﾚｰﾑ数
		private GamePadButtons _repeatCheckBit = 0;   // ﾘﾋﾟｰﾄ開始ﾌﾗｸﾞ

		public rPadState Trig{get{ return (rPadState)PadData.ButtonsDown; }} // ﾄﾘｶﾞ
		public rPadState Scan{get{ return (rPadState)PadData.Buttons; }} // ｽｷｬﾝ
		public rPadState Free{get{ return (rPadState)PadData.ButtonsUp; }} // ﾌﾘｰ

		//ﾘﾋﾟｰﾄﾊﾟｯﾄﾞ
		public rPadState Repeat
		{
			get
			{
				return (rPadState)_padRepeat;
			}
	 	}

		//************************************************************
		//ｱﾅﾛｸﾞ値
		//************************************************************
		public float analogLeftX
		{
			get
			{
				return PadData.AnalogLeftX;
			}
		}

		//************************************************************
		//ｱﾅﾛｸﾞ値
		//************************************************************
		public float analogLeftY
		{
			get
			{
				return PadData.AnalogLeftY;
			}
		}

		//************************************************************
		//ｱﾅﾛｸﾞ値
		//************************************************************
		public float AnalogRightX
		{
			get
			{
				return PadData.AnalogRightX;
			}
		}

		//************************************************************
		//ｱﾅﾛｸﾞ値
		//************************************************************
		public float AnalogRightY
		{
			get
			{
				return PadData.AnalogRightY;
			}
		}

		/// <summary>
		/// Update replaces PadData, so a value written here lasts only until the next Update.
		/// </summary>
		public bool Used
		{
			get
			{
				return PadData.Skip;
			}
			set
			{
				PadData.Skip = value;
			}
		}

		public float[] HoldTimes
		{
			get
			{
				return _holdTimes;
			}
		}

		public float GetHoldTime(rPadState btn)
		{
			int idx = 0;
			int trg = (int)btn;
			// Index of the lowest set bit, e.g. 0x8 gives 3. btn must have a bit set, or the loop
			// never ends.
			while(0 == (trg&1))
			{
				trg >>= 1;
				idx++;
			}
			// The slot is that button's place in Enum.GetValues order, as updateInputRepeat fills it.
			idx = Array.IndexOf(Enum.GetValues(typeof (GamePadButtons)), (GamePadButtons)(1 << idx));
			return _holdTimes[idx];
		}

		//************************************************************
		// コンストラクタ
		//************************************************************
		public rInputPad()
		{
			_trgDevIdx = 0;
		}

		//************************************************************
		// 初期化
		//************************************************************
		public bool Init(int trgDeviceIndex)
		{
			Clear();

			_trgDevIdx = trgDeviceIndex;
			// Defaults to 60 frames before the first repeat and 5 between repeats, counted in
			// Update calls.
			SetRepeatParam(60, 5);

			return true;
		}

		//************************************************************
		// 終了
		//************************************************************
		public void Term()
		{
		}

		//************************************************************
		// 更新 1/60秒ごと
		//************************************************************
		public bool Update(float delta)
		{
			PadData = GamePad.GetData(_trgDevIdx);

			updateInputRepeat(delta);

			return true;
		}

		//************************************************************
		// クリア
		//************************************************************
		public void Clear()
		{
			//初期化
			for(int i=0;i<_repeatCnt.Length;++i)
			{
				// Only repeat state is reset; _holdTimes keep their values.
				_repeatCnt[i] = 0;
			}
			_repeatCheckBit = 0;
		}

		//************************************************************
		// リピートテーブルのパラメータを設定する
		//************************************************************
		public void SetRepeatParam(int startFrame, int repeatFrame)
		{
			_repeatStartFrame = startFrame;
			_repeatFrame  = repeatFrame;
		}

		//************************************************************
		// リピート情報を生成
		//************************************************************
		private void updateInputRepeat(float delta)
		{
			// ﾏｽｸ作成
			int i = 0;
			GamePadButtons[] buttons = (GamePadButtons[]) Enum.GetValues(typeof (GamePadButtons));
			_padRepeat = 0;
			//パッドボタンごとにリピートチェック
			foreach (var check in buttons)
			{
				if ((PadData.Buttons & check) != 0)
				{
					// Repeat timing counts calls, not seconds; only the hold times use delta.
					_repeatCnt[i]--;
					_holdTimes[i] += delta;
					// With the defaults 60 and 5, a button held from frame 1 fires on frame 1,
					// when the count first drops below 0. It fires again on frame 62 after
					// counting 60 down to -1, then on frames 68, 74 and so on, every repeatFrame +
					// 1 calls.
					if (_repeatCnt[i] < 0)
					{
						// _repeatCheckBit records that the first repeat has fired, so the long
						// start delay is used only once per press.
						if ((_repeatCheckBit & check) == 0)
						{
							_repeatCnt[i] = _repeatStartFrame;
							_repeatCheckBit = _repeatCheckBit | check;
						}
						else
						{
							_repeatCnt[i] = _repeatFrame;
						}
						_padRepeat = _padRepeat | check;
					}
				}
				else
				{
					_repeatCnt[i] = 0;
					_repeatCheckBit = _repeatCheckBit & ~check;
					// On the release frame ButtonsPrev still has the bit, so the hold time keeps
					// the full duration for that one frame and is cleared on the next.
					if((PadData.ButtonsPrev & check) == 0)
					{
						_holdTimes[i] = 0;
					}
				}

				i++;
			}
		}
	}
}
