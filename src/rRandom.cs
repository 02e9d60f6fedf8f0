using System;

namespace Alvanix.rLib {
	/// <summary>
	/// Wraps System.Random and counts draws in Number, so a sequence can be replayed from Seed and
	/// Number.
	/// </summary>
	public class rRandom {
		public static rRandom sCommon = new rRandom();



		public int Seed {
			get;
			private set;
		}
		public int Number {
			get;
			private set;
		}
		protected Random _rand;
		
		
		
		
		public rRandom() : this( Environment.TickCount ) {
		}
		public rRandom( int seed ) {
			this.Reset( seed );
		}
		public rRandom( int seed, int number ) {
			this.Reset( seed, number );
		}
		
		public void Reset() {
			this.Reset( Environment.TickCount );
		}
		public void Reset( int seed ) {
			this.Seed = seed;
			this._rand = new Random( this.Seed );
			this.Number = 0;
		}
		public void Reset( int seed, int number ) {
			this.Reset( seed );
			this.Number = 0;
			// Draws and discards values until the count reaches number, restoring the generator to
			// the same point in its sequence.
			while( this.Number < number ) {
				this.Next();
			}
		}
		
		
		
		public int Next() {
			this.Number++;
			return this._rand.Next();
		}
		/// <summary>
		/// 乱数取得
		/// </summary>
		/// <returns> minとmaxを含む乱数 </returns>
		/// <param name="min"> 最小値 </param>
		/// <param name="max"> 最大値 </param>
		public int Next( int min, int max ) {
			// max is inclusive, e.g. Next(1, 6) returns 1 to 6.
			this.Number++;
			return this._rand.Next(min, max+1);
		}
		/// <summary>
		/// 小数点つき乱数を取得（ 0 ≦ f < 1 ）
		/// </summary>
		/// <returns> 小数点付き乱数 </returns>
		public float NextFloat() {
			this.Number++;
			return (float)this._rand.NextDouble();	
		}
		/// <summary>
		/// 小数点つき乱数を取得（ 0 ≦ d < 1 ）
		/// </summary>
		/// <returns> 小数点付き乱数 </returns>
		public double NextDouble() {
			this.Number++;
			return this._rand.NextDouble();	
		}
		
		/// <summary>
		/// oddsの選択肢から選ぶ（oddsの値が大きいほど選ばれやすい）
		/// </summary>
		/// <returns> 選んだインデックス </returns>
		/// <param name="odds"> 選択肢 </param>
		public int Choice( params int[] odds ) {
			int n = 0;
			foreach( int o in odds ) {
				n += o;
			}
			
			int index = this.Next(0, n-1);
			for( int i=0; i<odds.Length; i++ ) {
				index -= odds[i];
				if( index < 0 ) {
					return i;
				}
			}
			return 0;
		}
	}	//public class rRandom
}	//namespace Alvanix.rLib
